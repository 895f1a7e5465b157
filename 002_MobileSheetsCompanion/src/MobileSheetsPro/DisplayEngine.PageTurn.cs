/*
 * Moves the display between pages and loads page views for rendering. SetPage fires the
 * song-change and page-change notifications only after the setlist controller accepts the move.
 * LoadPage and QueueTasks hand work to the page adapter and the renderer.
 */
using System;
using Avalonia;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using MobileSheetsCompanion.Dialogs;
using PointerPressedEventArgs = Avalonia.Input.PointerPressedEventArgs;
using Avalonia.Threading;

namespace MobileSheetsPro {
   public partial class DisplayEngine {
      public interface PageTurnListener {
         void OnPageChanged(int page);
      }


      /// <summary>
      /// Saves the song index before the controller moves, so a song change can be detected. The
      /// bool passed to OnSongChange is true when the new page is the first page of the new song. A
      /// rejected page returns false and fires no notifications.
      /// </summary>
      public async Task<bool> SetPage(int pageNum) {

         int lastSong = _setlistController.CurSongIndex;
         if (_setlistController.SetPage(pageNum)) { 
            
            if (lastSong != _setlistController.CurSongIndex) 
               await OnSongChange(_setlistController.RelativePageNum == 0);

            await OnPageChanged();
            return true;
         }
         return false;
      }
      

      private async Task LoadPage(Song song, int file, string password, bool isError) {
         
         // Returns quietly when no adapter or page view exists yet. An error page is drawn on the
         // calling thread. A normal load is sent to the UI thread and awaited.
         if (_pageAdapter == null) 
            return;

         PageView page = _pageAdapter.GetPageView(file); // the page view is the renderable object
         if (page == null) 
            return; 
         
         if (isError) {
            page.ShowErrorPage(password, song, _pageAdapter.Bounds.Width, _pageAdapter.Bounds.Height);
         }
         else {
            await Dispatcher.UIThread.InvokeAsync(() => page.LoadPage(password, song, _pageAdapter.Bounds.Width, _pageAdapter.Bounds.Height));
         }
                     
      }
      

      public async Task QueueTasks() {
         // The renderer is started before the render tasks are queued.
         _renderer.StartRendering();
         await QueueRenderTasks();
      }
   }
}
