/*
 * Defines a base exception and a subtype that carries the offending config id. CardInfo throws the
 * subtype when a required config row is missing.
 */
using System;

namespace Quaterex.ProjectM.LogicData
{
    /// <summary>
    /// 异常基类
    /// </summary>
    public class ProjectMException : Exception
    {
        public ProjectMException(string message)
            :base(message)
        {
        }
    }

    /// <summary>
    /// 无效配置ID异常
    /// </summary>
    public class InvalidConfIdException : ProjectMException
    {
        public long Id;

        public InvalidConfIdException(string message, long id)
            : base(message)
        {
            Id = id;
        }
    }
}
