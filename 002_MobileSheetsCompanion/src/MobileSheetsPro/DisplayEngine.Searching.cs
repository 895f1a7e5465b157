/*
 * Builds a text or ChordPro document for a song file and caches it. The page size is the file's
 * fixed size, or else the text-file area read on the UI thread. On success, a changed key is saved
 * and any different cached document is cleaned up. On failure or an exception, a missing file is
 * marked in the error map and null is returned.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Threading;

namespace MobileSheetsPro
{
	public partial class DisplayEngine
	{
		/******************************** Searching *******************************/
		private async Task<TextDocument?> OnSearchingPrepareComponents(Song song, SongFile sf)
		{
			if (sf.IsText || sf.IsChordPro)
			{
				var textSize = GetDensityForTextFile(song, sf);
				var doc = sf.IsChordPro ? new ChordProDocument(textSize, true) : new TextDocument(textSize, true);
				
				try
				{
					var screenSize = new NPointF();

					// TextFileWidth and TextFileHeight are read on the UI thread, marshalling
					// there when called from elsewhere.
					if (Dispatcher.UIThread.CheckAccess())
					{
						screenSize.X = TextFileWidth;
						screenSize.Y = TextFileHeight;
					}
					else
					{
						await Dispatcher.UIThread.InvokeAsync(() =>
						{
							screenSize.X = TextFileWidth;
							screenSize.Y = TextFileHeight;
						});	
					}

					// The key is captured because BuildDocument may change it, and only a change
					// is saved.
					var originalKey = sf.TextDisplaySettings.DocKey.TotalKey;
					var pageW = sf.HasPageSize ? sf.FixedWidth : (int)screenSize.X;
					var pageH = sf.HasPageSize ? sf.FixedHeight : (int)screenSize.Y;

					if (doc.BuildDocument(sf, pageW, pageH)) 
					{
						if (originalKey != sf.TextDisplaySettings.DocKey.TotalKey)
							_app.Ldm.UpdateTextDisplaySettingsKey(sf);
						
						var oldDoc = _cache.GetDocumentForFile(sf);
						
						if (oldDoc != null && oldDoc != doc)
							oldDoc.Cleanup();

						_cache.DocumentMap[sf] = doc;
						return doc;
					}

					if (!System.IO.File.Exists(sf.Path))
						_cache.ErrorMap[sf] = new[] { true };

					doc.Cleanup();
				}
				catch (Exception ex)
				{
					if (!System.IO.File.Exists(sf.Path))
						_cache.ErrorMap[sf] = new[] { true };
				}

				doc?.Cleanup();
			}
			
			// Files that are neither text nor ChordPro also return null.
			return null;
		}
	}
}
