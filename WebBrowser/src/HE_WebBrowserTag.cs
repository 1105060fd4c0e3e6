namespace WebBrowser
{
	/// <summary>
	/// 浏览器页的标记
	/// </summary>
	public class HE_WebBrowserTag
	{
	}
}
