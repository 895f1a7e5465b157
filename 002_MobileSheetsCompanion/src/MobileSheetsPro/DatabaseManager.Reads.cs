using System;
using System.Collections.Generic;
using MobileSheetsPro.Annotations;
using static MobileSheetsPro.StorageConfig;

namespace MobileSheetsPro
{
    public abstract partial class DatabaseManager
    {
		public bool UpdateMetronomeSettings(Song song)
		{
			var settings = song.MetronomeSettings;
			if (settings.Id < 0)
			{
				return CreateMetronomeSettings(song);
			}

			var values = new ContentValues();
			values.Put(nameof(Song.Id), song.Id);

			// Metronome Settings
			values.Put(nameof(settings.Sig1), settings.Sig1);
			values.Put(nameof(settings.Sig2), settings.Sig2);
			values.Put(nameof(settings.SubDiv), settings.SubDiv);
			values.Put(nameof(settings.SoundFx), settings.SoundFx);
			values.Put(nameof(settings.AccentFirst), settings.AccentFirst ? 1 : 0);
			values.Put(nameof(settings.AutoStart), settings.AutoStart ? 1 : 0);
			values.Put(nameof(settings.CountIn), settings.CountIn ? 1 : 0);
			values.Put(nameof(settings.MeasureCount), settings.MeasureCount);
			values.Put(nameof(settings.AutoTurn), settings.AutoTurn ? 1 : 0);


			return _db.Update(TableNames.Metronome, values, WhereIdEquals, new object[] { settings.Id }) > 0; // args are an array
		}

	    public void ReadMidiCommands(Song song, object[] strId)
	    {
			using var cursor = _db.Query(TableNames.MidiCommands, new string[]
			{
				nameof(MidiCommand.Id),
				nameof(MidiCommand.Type),
				"Value1",
				"Value2",
				"CC1SelectedOption",
				"CC2SelectedOption",
				"CC3SelectedOption",
				"CC4SelectedOption",
				"CC5Type",
				"Selected",
				"ScrollData",
				"UseSmartMidi",
				"MidiSongName",
				"MidiSortType",
				"Delay",
				"Repeat"
			}, WhereSongIdEquals, strId, null, null, null);

			if (cursor == null)
				return;
			if (cursor.MoveToFirst())
			{
				do
				{
					try
					{
						var id = cursor.GetInt(0);
						var type = cursor.GetInt(1);
						var title = cursor.GetString(15);
						if (type == MidiCommand.COMMAND_TYPE_SYSTEM_EXCLUSIVE)
						{
							// Get Sysex
							var sysex = GetMidiSysex(id);
							if (sysex != null)
								song.MidiCommands.Add(new MidiCommand(title, id, cursor.GetInt(2), cursor.GetInt(3), sysex, cursor.GetInt(8) == 1, cursor.GetInt(9) == 1, cursor.GetString(13), cursor.GetString(14)));
						}
						else if (type == MidiCommand.COMMAND_TYPE_BATCH_COMMAND)
						{
							var batchCommands = GetBatchCommands(id);
							song.MidiCommands.Add(new MidiCommand(title, id, cursor.GetInt(2), cursor.GetInt(3), batchCommands, cursor.GetInt(8) == 1, cursor.GetInt(9) == 1, cursor.GetString(13), cursor.GetString(14)));
						}
						else
						{
							song.MidiCommands.Add(new MidiCommand(title, cursor.GetInt(0), cursor.GetInt(1), cursor.GetInt(2), cursor.GetInt(3), cursor.GetInt(4),
								cursor.GetInt(5), cursor.GetInt(6), cursor.GetInt(7), cursor.GetInt(8) == 1, cursor.GetInt(9) == 1, cursor.GetInt(10) > 0, cursor.GetInt(11) > 0, cursor.GetInt(12) > 0, 
								cursor.GetString(13), cursor.GetString(14)));
						}
					}
					catch (Exception)
					{
					}
				} while (cursor.MoveToNext());
			}
	    }

	    public List<MidiCommand> GetBatchCommands(int parentId)
	    {
		    List<MidiCommand> commands = new List<MidiCommand>();
			Cursor cursor = _db.Query(TableNames.BatchMidiCommands, new[]
			{
				nameof(MidiCommand.Id),
				"Type",
				"Value1",
				"Value2",
				"CC1SelectedOption",
				"CC2SelectedOption",
				"CC3SelectedOption",
				"CC4SelectedOption",
				"ScrollData",
				"UseSmartMidi",
				"MidiSongName",
				"MidiSortType"
			}, WhereCommandParentIdEquals, new object[] { parentId }, null, null, nameof(MidiCommand.Id));
			if (cursor.MoveToFirst())
			{
				do
				{
					try
					{
						var id = cursor.GetInt(0);
						var type = cursor.GetInt(1);
						var title = cursor.GetString(11);
						MidiCommand midi;
						if (type == MidiCommand.COMMAND_TYPE_SYSTEM_EXCLUSIVE)
						{
							// Get Sysex
							var sysex = GetBatchMidiSysex(cursor.GetInt(0));
							if (sysex != null)
								midi = new MidiCommand(title, id, cursor.GetInt(2), cursor.GetInt(3), sysex, false, true, "", "");
							else
								continue;
						}
						else
						{
							midi = new MidiCommand(title, id, type, cursor.GetInt(2), cursor.GetInt(3), cursor.GetInt(4),
								cursor.GetInt(5), cursor.GetInt(6), cursor.GetInt(7), false, true, cursor.GetInt(8) > 0, cursor.GetInt(9) > 0, cursor.GetInt(10) > 0, "", "");
						}

						commands.Add(midi);
					}
					catch (Exception e)
					{
						_lastError = e.ToString();
					}
				} while (cursor.MoveToNext());
			}
			
			cursor.Close();

		    return commands;
	    }

		public byte[] GetMidiSysex(int midiId)
		{
			// get Sysex
			using var cursor = _db.Query(TableNames.MidiSysex, new[] { "Data" }, WhereCommandParentIdEquals, new object[] { midiId }, null, null, null);
			if (cursor.MoveToFirst())
			{
				return cursor.GetBlob(0);
			}

			return null;
		}

		public byte[] GetBatchMidiSysex(int midiId)
		{
			// get Sysex
			var cursor = _db.Query(TableNames.BatchMidiSysex, new[] { "Data" }, WhereCommandParentIdEquals, new object[] { midiId }, null, null, null);
			if (cursor.MoveToFirst())
			{
				var sysex = cursor.GetBlob(0);
				cursor.Close();

				return sysex;
			}
			else
				cursor.Close();
			return null;
		}

		public byte[] GetSmartMidiSysex(int midiId)
		{
			// get Sysex
			var cursor = _db.Query(TableNames.JmSmartMidiSysex, new[] { "Data" }, WhereCommandParentIdEquals, new object[] { midiId }, null, null, null);
			if (cursor.MoveToFirst())
			{
				var sysex = cursor.GetBlob(0);
				cursor.Close();

				return sysex;
			}
			else
				cursor.Close();
			return null;
		}

		public byte[] GetMidiActionSysex(int midiId)
		{
			// get Sysex
			var cursor = _db.Query(TableNames.JmSmartMidiActionSysex, new[] { "Data" }, WhereCommandParentIdEquals, new object[] { midiId }, null, null, null);
			if (cursor.MoveToFirst())
			{
				var sysex = cursor.GetBlob(0);
				cursor.Close();

				return sysex;
			}
			else
				cursor.Close();
			return null;
		}

        public void ReadScrollSettings(Song song, object[] songId)
	    {
		    using (var cursor = _db.Query(TableNames.Scroll, null, WhereSongIdEquals, songId, null, null, nameof(Song.Id)))
		    {
			    if (cursor.MoveToFirst())
			    {
				    try
				    {
					    song.ScrollSettings = new AutoScrollSettings(cursor.GetInt(0), cursor.GetInt(1), cursor.GetInt(2), cursor.GetInt(3), cursor.GetInt(4),
						    cursor.GetInt(5), cursor.GetInt(6), cursor.GetInt(7) == 1, cursor.GetInt(8));
				    }
				    catch (Exception)
				    {
				    }
			    }
			    else
			    {
				    SetAutoScrollSettings(song);
			    }
		    }
	    }

	    public bool ReadAnnotations(Song song, object[] strId, MusicFontManager fontManager)
	    {
			bool isText = song.IsText();
			ReadAnnotationLayers(song, strId);

			int pageIndex = 0;
			using (var cursor = _db.Query(TableNames.AnottLink, new[]
			{
				nameof(Annotation.Id),
				"Page",
				"Type",
				"Color",
				nameof(Annotation.ZoomX),
				nameof(Annotation.ZoomY),
				"BaseWidth",
				"BaseHeight",
				"DataId",
				nameof(Annotation.Version)
			}, WhereSongIdEquals, strId, null, null, nameof(Id)))
			{
				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							pageIndex = cursor.GetInt(1);
							if (pageIndex < 0)
								pageIndex = 0;
							var info = song.GetPageInfo(pageIndex);
							while (info == null && isText)
							{
								// No pages set yet must set. 
								song.AddPage(song.Files[0]);
								info = song.GetPageInfo(pageIndex);
							}
							if (info == null)
								continue;

							var annotId = cursor.GetInt(0);
							var type = cursor.GetInt(2);
							var color = cursor.GetInt(3);
							var zoomX = cursor.GetFloat(4);
							var zoomY = cursor.GetFloat(5);
							var baseWidth = cursor.GetDouble(6);
							var baseHeight = cursor.GetDouble(7);
							var dataId = cursor.GetInt(8);

							int version = cursor.GetInt(9);

							// Old data won't have zoom values
							if (zoomX == 0)
								zoomX = 1;
							if (zoomY == 0)
								zoomY = zoomX;

							// Old data won't have a version and was created with version 0
							if (version == 0)
							{
								baseWidth = 0;
								baseHeight = 0;
							}

							if (type < 0 || type > 6)
								continue;

							int numPoints = GetAnnotationPath(annotId);
							if (numPoints <= 0)
								continue; // Invalid path

							Annotation a = null;
							if (type == 1 || type == 2)
							{ // Pen or Drawing
								a = ReadPenAnnotation(annotId, dataId, numPoints, type, color, zoomX, zoomY, info, baseWidth, baseHeight, version);
							}
							else if (type == 3)
							{ // Stamp
								a = ReadStampAnnotation(annotId, dataId, color, zoomX, zoomY, info, baseWidth, baseHeight, fontManager, version);
							} 
							else if (type == 6)
							{ // Shape
								a = ReadShapeAnnotation(annotId, dataId, numPoints, color, zoomX, zoomY, info, baseWidth, baseHeight, version);
							}
							else
							{ // Text Box
								a = ReadTextBoxAnnotation(annotId, dataId, color, zoomX, zoomY, info, baseWidth, baseHeight, version);
							}

							if (a == null)
								continue;

							info.Annotations.AddAnnotation(dataId, a);
						}
						catch (Exception e)
						{
#if DEBUG
							Console.WriteLine(e);
#endif
						}

					} while (cursor.MoveToNext());
				}
			}

			return true;
	    }

		private void ReadAnnotationLayers(Song song, params object[] strId)
		{
			bool isText = song.IsText();
			using (var getLayersCursor = _db.Query(TableNames.AnottLayer, new[]
		       {
			       nameof(AnnotationLayer.Id),
			       nameof(AnnotationLayer.Page),
                   "AnnotationType",
			       "Path",
			       "Visible"
		       }, WhereSongIdEquals, strId, null, null, "AnnotationType"))
			{
				foreach(var page in song.Pages)
				{
					page.Annotations.Clear();
				}


				if (getLayersCursor.MoveToFirst())
				{
					do
					{
						try
						{
							int id = getLayersCursor.GetInt(0);
							int page = getLayersCursor.GetInt(1);
							int type = getLayersCursor.GetInt(2);
							string name = getLayersCursor.GetString(3);
							bool vis = getLayersCursor.GetInt(4) == 1;
							var info = song.GetPageInfo(page);
							while (info == null && isText)
							{
								// No pages set yet must set. 
								song.AddPage(song.Files[0]);
								info = song.GetPageInfo(page);
							}
							info?.Annotations.Add(new AnnotationLayer(id, name, page, vis, type));
						}
						catch (Exception e)
						{
							_lastError = e.ToString();
						}
					} while (getLayersCursor.MoveToNext());
				}

				foreach (var page in song.Pages)
				{
					if (page.Annotations.Count == 0)
						page.Annotations.Add(new AnnotationLayer(-1, LayerStr, page.AbsolutePage, true, 0));
				}
			}
		}

		protected Annotation ReadPenAnnotation(int baseId, int group, int numPoints, int type, int opacity, 
			double zoomX, double zoomY, PageInfo info, double srcPageWidth, double srcPageHeight, int version)
		{
			using var cursor = _db.Query(TableNames.DrawData, null, WherePenIdEquals, new object[] { baseId },
				null, null, "Order", $"1");
			Annotation a = null;
			if (cursor.MoveToFirst())
			{

				bool isLine = type == 2;
				int shapeType = 0;
				if (isLine)
				{
					shapeType = cursor.GetInt(5);
					if (shapeType < 0 || shapeType > 2)
					{
						cursor.Close();
						return null;
					}
				}

				var color = cursor.GetInt(0);
				var strokeWidth = cursor.GetInt(2);
				var lineStrokeWidth = cursor.GetFloat(4);
				var outlinePaths = cursor.GetInt(6);
				if (outlinePaths < 0 || outlinePaths > 4)
				{
					cursor.Close();
					return null;
				}

				if (!isLine || shapeType == 2)
				{
					if (numPoints < 5)
						return null;
					a = new FreeForm(color, baseId, group, _pointHolder, numPoints, strokeWidth, lineStrokeWidth, 
						isLine, outlinePaths == 3, opacity, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
				}
				else
				{
					// If Shape start/end equal, then don't show at all
					if (numPoints < 4)
						return null;

					if (shapeType == 0)
					{
						a = new Line(color, baseId, group, _pointHolder, numPoints, strokeWidth, lineStrokeWidth, 
							true, outlinePaths, opacity, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
					}
					else
					{
						var shapeWidth = cursor.GetInt(3);
						a = new Rectangle(color, baseId, group, _pointHolder, strokeWidth, shapeWidth, lineStrokeWidth,
							true, outlinePaths == 3, opacity, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
					}
				}
			}

			return a;
		}

        protected Annotation ReadShapeAnnotation(int baseId, int group, int numPoints, int opacity,
            double zoomX, double zoomY, PageInfo info, double srcPageWidth, double srcPageHeight, int version)
        {
            using var cursor = _db.Query(TableNames.JmShapeData, null, WhereShapeIdEquals, new object[] { baseId },
                null, null, "Order", $"1");
            Annotation a = null;
            if (cursor.MoveToFirst())
            {
                int shapeType = cursor.GetInt(5);
                if (shapeType < 0 || shapeType > 6)
                {
                    cursor.Close();
                    return null;
                }

                var color = cursor.GetInt(0);
                var strokeWidth = cursor.GetInt(2);
                var lineStrokeWidth = cursor.GetFloat(4);
                var outlinePaths = cursor.GetInt(6);
                if (outlinePaths < 0 || outlinePaths > 4)
                {
                    cursor.Close();
                    return null;
                }

                if (shapeType == 0)
                { // Line
                    a = new Line(color, baseId, group, _pointHolder, numPoints, strokeWidth, lineStrokeWidth,
                                             false, outlinePaths, opacity, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
                }
                else if (shapeType == 3)
                { // Arrow
                    a = new Arrow(color, baseId, group, _pointHolder, strokeWidth, lineStrokeWidth, opacity, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
                }
                else if (shapeType == 4)
                { // Crescendo
                    a = new Crescendo(color, baseId, group, _pointHolder, strokeWidth, lineStrokeWidth, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version, false);
                }
                else if (shapeType == 5)
                { // Decrescendo
                    a = new Crescendo(color, baseId, group, _pointHolder, strokeWidth, lineStrokeWidth, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version, true);
                }
                else if (shapeType == 6)
                { // Piano staff
                    a = new PianoStaff(color, baseId, group, _pointHolder, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
                }
                else
                {
                    var shapeWidth = cursor.GetInt(3);
                    if (shapeType == 2)
                    { // Ellipse
                        a = new Ellipse(color, baseId, group, _pointHolder, strokeWidth, shapeWidth, lineStrokeWidth, opacity,
                            zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
                    }
                    else
                    {
                        a = new Rectangle(color, baseId, group, _pointHolder, strokeWidth, shapeWidth, lineStrokeWidth,
                            false, outlinePaths == 3, opacity, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
                    }
                }
            }

            return a;
        }

        protected Annotation ReadStampAnnotation(int baseId, int group, int opacity,
			double zoomX, double zoomY, PageInfo info, double srcPageWidth, double srcPageHeight, 
			MusicFontManager fontManager, int version)
		{
			using var cursor = _db.Query(TableNames.Stamps, null, WhereStampIdEquals, new object[] { baseId },
				null, null, "Order", $"1");
			Annotation a = null;
			if (cursor.MoveToFirst())
			{
				var imgType = cursor.GetInt(2);
				var width = cursor.GetFloat(3);

				var color = cursor.GetInt(5);
				var font = cursor.GetInt(6);
				StampImage imgData;
				if (imgType == StampImage.IMAGE_TYPE_BITMAP)
				{
					var imgFile = cursor.GetString(4);
					if (!imgFile.StartsWith(DATABASE_FILEPATH))
						imgFile = StampsDir + "" + imgFile;
					imgData = new StampImage(imgFile, null, width);
				}
				else if(imgType == StampImage.IMAGE_TYPE_SVG)
				{
					var svgFile = StampsDir + "" + cursor.GetString(4);
					imgData = StampImage.CreateUninitalizedSvg(svgFile, width);
				}
				else
				{
					var text = cursor.GetString(7);
					var typeface = fontManager.GetFont(font);
					imgData = new StampImage(text, typeface, width, font, false);
				}

				imgData.SetColor(color);
				
				a = new Stamp(cursor.GetInt(0), baseId, group, _pointHolder, imgData, 
					opacity, color, zoomX, zoomY, info, srcPageWidth, srcPageHeight, version);
			}

			return a;
		}

		protected Annotation ReadTextBoxAnnotation(int baseId, int group, int opacity,
			double zoomX, double zoomY, PageInfo info, double srcPageWidth, double srcPageHeight, int version)
		{
			using var cursor = _db.Query(TableNames.TextBox, null, WhereTextIdEquals, new object[] { baseId },
				null, null, "Order", $"1");
			Annotation a = null;
			if (cursor.MoveToFirst())
			{
				a = new TextBox(cursor.GetInt(0), baseId, group, _pointHolder, cursor.GetInt(2),
					cursor.GetInt(7), cursor.GetInt(8), cursor.GetFloat(11),
					cursor.GetInt(4), cursor.GetFloat(5), cursor.GetInt(6), cursor.GetString(3),
					cursor.GetInt(9), cursor.GetInt(10) > 0, opacity, cursor.GetInt(12) > 0,
					zoomX, zoomY, cursor.GetFloat(13), info, srcPageWidth, srcPageHeight, version);
			}

			return a;
		}

		protected int GetAnnotationPath(int id)
		{
			// get the path
			using var cursor = _db.Query(TableNames.AnottData, new[] { "Data" },
				WhereAnnotationIdEquals, new object[] { id }, null, null, "Order");
			var index = 0;
			if (cursor.MoveToFirst())
			{
				var path = cursor.GetBlob(0);
				var numPoints = path.Length / 8; // Each value is a double
				if (numPoints > _pointHolder.Length)
				{
					_pointHolder = new double[numPoints];
				}

				for (int i = 0; i < path.Length; i += 8)
				{
					_pointHolder[index++] = BitConverter.ToDouble(path, i);
				}
			}

			return index;
		}

	    public List<Bookmark> ReadBookmarks()
	    {
		    using Cursor cursor = _db.Query(TableNames.Bookmarks, null, null, null, null, null, null);

		    bool premium = !_forcePaid && !CoreConfig.IsPaid;
		    int count = 0;

			List<Bookmark> bookmarks = new List<Bookmark>();
		    if (cursor.MoveToFirst())
		    {
			    do
			    {
				    try
				    {
					    var bookmark = new Bookmark(cursor.GetInt(0),
						    cursor.GetString(2),
						    cursor.GetInt(3),
						    cursor.GetInt(4),
						    null);
						bookmark.SongId = cursor.GetInt(1);
						bookmark.ParentSong = SongMapping.Get(bookmark.SongId);
						bookmark.CreationDate = cursor.GetLong(5);
						bookmark.LastModified = cursor.GetLong(6);
						
					    bookmarks.Add(bookmark);
				    }
				    catch (Exception)
				    {
				    }
				    count++;
			    } while (cursor.MoveToNext() && (!premium || count < 2));
		    }

		    return bookmarks;
	    }

	    protected bool ReadAlbums(List<Album> albums)
		{
			List<int> badGroups = null;
			using (Cursor cursor = _db.Query(TableNames.Albums, null, null, null, null, null, nameof(Album.Title)))
			{
				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							var id = cursor.GetInt(0);
							var songIds = GetSongsForAlbum(id);
							var name = cursor.GetString(1);
							if (name.Length == 0 || name.Equals(_blank))
							{
								badGroups ??= new List<int>();
								badGroups.Add(id);
								continue;
							}

							var add = new Album(id, name, songIds, SongMapping)
							{
								SortBy = cursor.GetInt(2),
								Ascending = cursor.GetInt(3) > 0,
								CreationDate = cursor.GetLong(4),
								LastModified = cursor.GetLong(5),
							};
							albums.Add(add);
							AlbumMapping.Put(add.Id, add);

						}
						catch (Exception)
						{
						}

					} while (cursor.MoveToNext());
				}

			}

			if (badGroups is {Count: > 0})
			{
				BeginTransaction();
				foreach (var id in badGroups)
				{
					DeleteGroupById(id, TableNames.Info, nameof(SongInfo.AlbumId), TableNames.Albums, nameof(Album.Id));
				}

				EndTransaction(true);
			}

			return true;
		}

		protected bool ReadArtists(List<Artist> artists)
		{
			List<int> badGroups = null;
			using (Cursor cursor = _db.Query(TableNames.Artists, null, null, null, null, null, null))
			{
				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							var id = cursor.GetInt(0);
							var songIds = GetSongsForArtist(id);
							var name = cursor.GetString(1);
							if (name.Length == 0 || name.Equals(_blank))
							{
								badGroups ??= new List<int>();
								badGroups.Add(id);
								continue;
							}

							var add = new Artist(id, name, songIds, SongMapping)
							{
								SortBy = cursor.GetInt(2),
								Ascending = cursor.GetInt(3) > 0,
								CreationDate = cursor.GetLong(4),
								LastModified = cursor.GetLong(5),
							};
							artists.Add(add);
							ArtistMapping.Put(id, add);
						}
						catch (Exception)
						{
						}

					} while (cursor.MoveToNext());
				}
			}

			artists.SafeSort();

			if (badGroups is {Count: > 0})
			{
				BeginTransaction();
				foreach (var id in badGroups)
				{
					DeleteGroupById(id, TableNames.Info, nameof(SongInfo.ArtistId), TableNames.Artists, nameof(Artist.Id));
				}

				EndTransaction(true);
			}

			return true;
		}

		protected bool ReadGenres(List<Genre> genres)
		{
			List<int> badGroups = null;
			using (Cursor cursor = _db.Query(TableNames.Genres, new[]
				{
					nameof(Genre.Id),
					nameof(Genre.Type),
					nameof(Genre.SortBy),
					nameof(Genre.Ascending),
					nameof(Genre.CreationDate),
					nameof(Genre.LastModified)
				}, null, null, null, null, null))
			{
				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							var id = cursor.GetInt(0);
							var name = cursor.GetString(1);
							if (name is null)
								continue;
							if (name.Length == 0 || name.Equals(_blank))
							{
								badGroups ??= new List<int>();
								badGroups.Add(id);
								continue;
							}
							var songIds = GetSongsForGenre(id);
							var add = new Genre(id, name, songIds, SongMapping)
							{
								SortBy = cursor.GetInt(2),
								Ascending = cursor.GetInt(3) > 0,
								CreationDate = cursor.GetLong(4),
								LastModified = cursor.GetLong(5),
							};
							genres.Add(add);
							GenreMapping.Put(id, add);
						}
						catch (Exception)
						{
						}

					} while (cursor.MoveToNext());
				}
			}

			genres.SafeSort();

			if (badGroups is {Count: > 0})
			{
				BeginTransaction();
				foreach (var id in badGroups)
				{
					DeleteGroupById(id, TableNames.Info, nameof(SongInfo.GenreId), TableNames.Genres, nameof(Genre.Id));
				}

				EndTransaction(true);
			}

			return true;
		}

		protected bool ReadCustomGroups(List<CustomGroup> groups)
		{
			List<int> badGroups = null;
			using (Cursor cursor = _db.Query(TableNames.Custom, new[]
				{
					nameof(CustomGroup.Id),
					nameof(CustomGroup.Name),
					nameof(CustomGroup.SortBy),
					nameof(CustomGroup.Ascending),
					nameof(CustomGroup.CreationDate),
					nameof(CustomGroup.LastModified)
				}, null, null, null, null, null))
			{
				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							var id = cursor.GetInt(0);
							var name = cursor.GetString(1);
							if (name is null || name.Length == 0 || name.Equals(_blank))
							{
								badGroups ??= new List<int>();
								badGroups.Add(id);
								continue;
							}
							var songIds = GetSongsForCustomGroup(id);
							var add = new CustomGroup(id, name, songIds, SongMapping)
							{
								SortBy = cursor.GetInt(2),
								Ascending = cursor.GetInt(3) > 0,
								CreationDate = cursor.GetLong(4),
								LastModified = cursor.GetLong(5),
							};
							groups.Add(add);
							CustomMapping.Put(id, add);

						}
						catch (Exception)
						{
						}

					} while (cursor.MoveToNext());
				}
			}

			groups.SafeSort();

			if (badGroups is {Count: > 0})
			{
				BeginTransaction();
				foreach (var id in badGroups)
				{
					DeleteGroupById(id, TableNames.Info, nameof(SongInfo.CustomGroupId), TableNames.Custom, nameof(CustomGroup.Id));
				}

				EndTransaction(true);
			}

			return true;
		}

		protected bool ReadComposers(List<Composer> composers)
		{
			List<int> badGroups = null;
			using (Cursor cursor = _db.Query(TableNames.Composer, new[]
		       {
			       nameof(Composer.Id),
			       nameof(Composer.Name),
			       nameof(Composer.SortBy),
			       nameof(Composer.Ascending),
			       nameof(Composer.CreationDate),
			       nameof(Composer.LastModified)
		       }, null, null, null, null, nameof(Composer.Name)))
			{
				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							var id = cursor.GetInt(0);
							var name = cursor.GetString(1);
							if (name is null)
								continue;
							if (name.Length == 0 || name.Equals(_blank))
							{
								badGroups ??= new List<int>();
								badGroups.Add(id);
								continue;
							}
							var song_ids = GetSongsForComposer(id);
							var add = new Composer(id, name, song_ids, SongMapping)
							{
								SortBy = cursor.GetInt(2),
								Ascending = cursor.GetInt(3) > 0,
								CreationDate = cursor.GetLong(4),
								LastModified = cursor.GetLong(5),
							};
							composers.Add(add);
							ComposerMapping.Put(id, add);

						}
						catch (Exception)
						{
						}

					} while (cursor.MoveToNext());
				}
			}

			if (badGroups is {Count: > 0})
			{
				BeginTransaction();
				foreach (var id in badGroups)
				{
					DeleteGroupById(id, TableNames.Info, nameof(SongInfo.ComposerId), TableNames.Composer, nameof(Composer.Id));
				}

				EndTransaction(true);
			}

			return true;
		}

		protected bool ReadSourceTypes(List<SourceType> sourceTypes)
		{
			List<int> badGroups = null;
			using (Cursor cursor = _db.Query(TableNames.SourceType, new[]
		       {
			       nameof(SourceType.Id),
			       nameof(SourceType.Type),
			       nameof(SourceType.SortBy),
			       nameof(SourceType.Ascending),
			       nameof(SourceType.CreationDate),
			       nameof(SourceType.LastModified)
		       }, null, null, null, null, nameof(SourceType.Type))) 
			{
				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							var id = cursor.GetInt(0);
							var name = cursor.GetString(1);
							if (name is null)
								continue;
							if (name.Length == 0 || name.Equals(_blank))
							{
								badGroups ??= new List<int>();
								badGroups.Add(id);
								continue;
							}
							var song_ids = GetSongsForSourceType(id);
							var add = new SourceType(id, name, song_ids, SongMapping)
							{
								SortBy = cursor.GetInt(2),
								Ascending = cursor.GetInt(3) > 0,
								CreationDate = cursor.GetLong(4),
								LastModified = cursor.GetLong(5),
							};
							sourceTypes.Add(add);
							SourceMapping.Put(id, add);

						}
						catch (Exception)
						{
						}

					} while (cursor.MoveToNext());
				}
			}

			if (badGroups is {Count: > 0})
			{
				BeginTransaction();
				foreach (var id in badGroups)
				{
					DeleteGroupById(id, TableNames.Info, nameof(SongInfo.SourceId), TableNames.SourceType, nameof(SongInfo.Id));
				}

				EndTransaction(true);
			}

			return true;
		}

		protected bool ReadRecent(List<RecentEntry> recent)
		{
			lock (recent)
			{
				using (Cursor cursor = _db.Query(TableNames.RecentSongs, null, null, null, null, null, $"{nameof(RecentEntry.Id)} DESC" /* RecentEntry has no Entry; its id orders the list */)) 
				{
					if (cursor.MoveToFirst())
					{
						do
						{
							try
							{
								var entryId = cursor.GetInt(1);
								var recentType = cursor.GetInt(2);
								if (recentType == RecentEntry.RECENT_TYPE_SONG)
								{
									var song = SongMapping.Get(entryId);

									if (song != null)
									{
										var add = new RecentEntry(cursor.GetInt(0), song);
										recent.Add(add);
									}
								}
								else if (recentType == RecentEntry.RECENT_TYPE_SETLIST)
								{
									var setlist = SetlistMapping.Get(entryId);
									if (setlist != null)
									{
										var add = new RecentEntry(cursor.GetInt(0), setlist);
										recent.Add(add);
									}
								}
							}
							catch (Exception)
							{
							}

						} while (cursor.MoveToNext());
					}
				}
			}

			return true;
		}

		protected bool ReadSetlists(List<Setlist> setlists)
		{
			int blankIndex = 1;
			using (Cursor cursor = _db.Query(TableNames.Setlists, new[]
				{
					nameof(Setlist.Id),
					nameof(Setlist.Name),
					nameof(Setlist.SortBy),
					nameof(Setlist.LastPage),
					nameof(Setlist.LastSong),
					nameof(Setlist.Ascending),
					nameof(Setlist.CreationDate),
					nameof(Setlist.LastModified)
				}, null, null, null, null, 
				       $"{nameof(Setlist.Name)}"))
			{

				if (cursor.MoveToFirst())
				{
					do
					{
						try
						{
							var id = cursor.GetInt(0);
							var name = cursor.GetString(1);

							if (string.IsNullOrEmpty(name) || name.Equals(_blank))
							{
								name = _blank + blankIndex;
								++blankIndex;
							}

							var songIds = GetSongsForSetlist(id);

							var add = new Setlist(id, name, songIds, SongMapping, cursor.GetInt(2))
							{
								LastPage = cursor.GetInt(3),
								LastSong = cursor.GetInt(4),
								Ascending = cursor.GetInt(5) > 0,
								CreationDate = cursor.GetLong(6),
								LastModified = cursor.GetLong(7),
							};
							setlists.Add(add);
							SetlistMapping.Put(id, add);
						}
						catch (Exception)
						{
						}

					} while (cursor.MoveToNext());
				}
			}

			return true;
		}
	}
}
