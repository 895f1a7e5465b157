/*
 * Sets up the display engine by measuring the screen, clearing every cache, and then awaiting the
 * check for text documents, in that order.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using BitMiracle.LibTiff.Classic;

namespace MobileSheetsPro
{
	public partial class DisplayEngine
	{
		private async Task Initialize()
		{
			CalculateScreenSize();
			
			ClearAllCaches();
			
			await CheckForTextDocuments();
		}
	}
}
