/// <summary>
/// Holds the version text in one static, writable string field.
/// </summary>
public class _versao
{
	public static string versao = "1.0";
}
