/*
 * JSON text modes, Compact or Indent, with Compact as the zero default.
 */
namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}
}
