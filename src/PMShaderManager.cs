/// <summary>
/// Shader layers a character model can show at once.
/// </summary>
public static class PMShaderManager
{
    public enum EShaderType
    {
        Normal,
        Hurt,
        Buff,
    }
}
