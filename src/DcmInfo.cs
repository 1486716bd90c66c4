/*
 * Holds one named text value; the constructor sets both parts.
 */
namespace Melvevan.WS.Renderer
{
	public class DcmInfo
	{
		public string Name { get; set; }

		public string Value { get; set; }

		public DcmInfo(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}
}
