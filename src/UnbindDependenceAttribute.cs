/*
 * Declares an empty marker attribute usable only on fields.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class UnbindDependenceAttribute : System.Attribute
{
    public UnbindDependenceAttribute()
    {

    }
}
