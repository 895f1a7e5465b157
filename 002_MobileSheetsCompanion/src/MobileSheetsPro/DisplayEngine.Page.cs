using System.Threading.Tasks;
using Avalonia.Threading;

namespace MobileSheetsPro
{
	public partial class DisplayEngine
	{
		/// <summary>
		/// Notify the page adapter that the bitmap for the given page view data is ready
		/// </summary>
		/// <param name="data"></param>
		public async Task OnBitmapReady(PageViewData data)
		{
			if (_pageAdapter != null)
			{
				// The page adapter is only touched on the UI thread. Calling directly when already
				// there avoids a dispatch.
				if (Dispatcher.UIThread.CheckAccess())
					_pageAdapter.OnBitmapReady(data);
				else
					await Dispatcher.UIThread.InvokeAsync(() => _pageAdapter.OnBitmapReady(data));
			}
		}
	}
}
