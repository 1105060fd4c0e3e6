// A stand-in for the command enums of Internet Explorer's SHDocVw interop assembly,
// holding the commands the browser form sends.
namespace SHDocVw
{
	public enum OLECMDID
	{
		OLECMDID_OPEN = 1,
		OLECMDID_SAVEAS = 4,
		OLECMDID_PROPERTIES = 10,
		OLECMDID_CUT = 11,
		OLECMDID_COPY = 12,
		OLECMDID_PASTE = 13,
		OLECMDID_SELECTALL = 17
	}

	/// <summary>
	/// The real OLECMDEXECOPT also has prompt, no-prompt and show-help options.
	/// </summary>
	public enum OLECMDEXECOPT
	{
		OLECMDEXECOPT_DODEFAULT = 0
	}
}
