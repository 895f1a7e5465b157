/*
 * Brings a SQLite database from an older schema version up to the current one by applying each
 * needed migration step in turn. Upgrade checks a series of ascending "oldVersion < N" thresholds,
 * so a database of a given version runs every later block in order. For versions before 43 it
 * first calls checkOldVersions, and for versions before 22 that method calls UpgradeTo22 and the
 * helpers beneath it. Most statements sit in their own try/catch that discards the failure, so
 * that step is skipped and later steps still run. Only a few steps turn a failure into a false
 * return value. Many helpers reuse one ContentValues or one where-argument array across all the
 * rows they touch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace MobileSheetsPro {
	public class DatabaseUpgrader {
		/// <summary>
		/// Concatenating with an empty string turns the default link radius into text, so
		/// AddStampsInMemory can splice it straight into a statement.
		/// </summary>
		public static string DEFAULT_RADIUS_SIZE = DisplayConfig.DEFAULT_LINK_RADIUS + "";

		/// <summary>
		/// Returns false only when checkOldVersions reports a failure or when one of the
		/// storage-path rewrite passes throws. Other failures are swallowed and leave the result
		/// true. Example: with oldVersion 45, the blocks for 43 and 44 are skipped, and every block
		/// from 46 through 61 runs in order.
		/// </summary>
		public static bool Upgrade(SQLiteDatabase db, int oldVersion, int newVersion, DatabaseManager manager) {
			var result = true;

			// checkOldVersions runs first so that every step below version 43 has been applied
			// before this block's own statement.
			if (oldVersion < 43) {
				result &= checkOldVersions(db, oldVersion, newVersion, manager);

				// The failure is ignored and does not reach the result, so the upgrade goes on to
				// the next threshold.
				try {
					db.ExecSQL(j.a(5009));
				} catch (Exception) {
				}
			}

			if (oldVersion < 44) {
				try {
					db.ExecSQL(j.a(3152));
				} catch (Exception) {
				}
			}

			// Rewrites stored paths that begin with manager.StorageDir so they are relative to it,
			// with backslashes turned into forward slashes, in two tables. Example: StorageDir
			// "/sd/MS" has length 6, so "/sd/MS\art\a.png" becomes "\art\a.png" and then
			// "/art/a.png". Values without that prefix are left as they are.
			if (oldVersion < 46) {
				db.BeginTransaction();
				try {
					// The storage directory is read once, and its length is the cut point for
					// every matching value in both passes.
					var currentStoragePath = manager.StorageDir;
					int storagePathEnd = currentStoragePath.Length;
					// One ContentValues serves every row, and Put overwrites the same single
					// column each time, so each Update writes only the new path.
					ContentValues cv = new ContentValues();
					using (var c = db.Query(j.a(3093), new string[] { j.a(3087), j.a(3084) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							do {
								// Column 1 is the path value and column 0 is the row id, following
								// the order of the requested column array.
								String albumArt = c.GetString(1);
								if (albumArt.StartsWith(currentStoragePath)) {
									albumArt = albumArt.Substring(storagePathEnd).Replace('\\', '/');
									var id = c.GetInt(0);
									cv.Put(j.a(3084), albumArt);
									// The id is passed as text in a one-element where-argument
									// array for the row's single-argument where clause.
									db.Update(j.a(3093), cv, j.a(3079), new string[] { id + "" });
								}
							} while (c.MoveToNext());
						}
					}
					// A fresh ContentValues keeps the first table's column out of the second
					// table's updates.
					cv = new ContentValues();
					using (var c = db.Query(j.a(3072), new string[] { j.a(3087), j.a(3125) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							do {
								String albumArt = c.GetString(1);
								if (albumArt.StartsWith(currentStoragePath)) {
									albumArt = albumArt.Substring(storagePathEnd).Replace('\\', '/');
									var id = c.GetInt(0);
									cv.Put(j.a(3125), albumArt);
									db.Update(j.a(3072), cv, j.a(3079), new string[] { id + "" });
								}
							} while (c.MoveToNext());
						}
					}
					// Both passes commit together. If either throws, EndTransaction runs without
					// the success mark, so both are rolled back and the result becomes false.
					db.SetTransactionSuccessful();
					db.EndTransaction();
				} catch (Exception) {
					db.EndTransaction();
					result = false;
				}
			}

			// The same rewrite runs again for databases older than 47. A database older than 46
			// gets both passes, and the second one changes only values that still begin with
			// StorageDir.
			if (oldVersion < 47) {
				db.BeginTransaction();
				try {
					var currentStoragePath = manager.StorageDir;
					int storagePathEnd = currentStoragePath.Length;
					ContentValues cv = new ContentValues();
					using (var c = db.Query(j.a(3093), new string[] { j.a(3087), j.a(3084) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							do {
								String albumArt = c.GetString(1);

								if (albumArt.StartsWith(currentStoragePath)) {
									albumArt = albumArt.Substring(storagePathEnd).Replace('\\', '/');
									var id = c.GetInt(0);
									cv.Put(j.a(3084), albumArt);
									db.Update(j.a(3093), cv, j.a(3079), new string[] { id + "" });
								}
							} while (c.MoveToNext());
						}
					}
					cv = new ContentValues();
					using (var c = db.Query(j.a(3072), new string[] { j.a(3087), j.a(3125) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							do {
								String albumArt = c.GetString(1);
								if (albumArt.StartsWith(currentStoragePath)) {
									albumArt = albumArt.Substring(storagePathEnd).Replace('\\', '/');
									var id = c.GetInt(0);
									cv.Put(j.a(3125), albumArt);
									db.Update(j.a(3072), cv, j.a(3079), new string[] { id + "" });
								}
							} while (c.MoveToNext());
						}
					}
					db.SetTransactionSuccessful();
					db.EndTransaction();
				} catch (Exception) {
					db.EndTransaction();
					result = false;
				}
			}

			// The two statements have separate try blocks, so a failure in the first does not stop
			// the second.
			if (oldVersion < 49) {
				try {
					db.ExecSQL(j.a(3120));
				} catch (Exception) {

				}
				try {
					db.ExecSQL(j.a(3805));
				} catch (Exception) {

				}
			}

			if (oldVersion < 50) {
				try {
					db.ExecSQL(j.a(3742));
				} catch (Exception) {
				}
			}

			// Each of the nine statements is tried on its own, so any subset of them can fail
			// without blocking the others.
			if (oldVersion < 54) {
				try {
					db.ExecSQL(j.a(3752));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(3946));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(3883));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(4065));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2136));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2071));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2269));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2206));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2393));
				} catch (Exception) {
				}
			}

			if (oldVersion < 55) {
				try {
					db.ExecSQL(j.a(2324));
				} catch (Exception) {
				}
			}

			// PopulateSLAndSL_SL and MoveLinksAndDeleteLinkTable are not wrapped in try, so an
			// exception from either leaves Upgrade entirely instead of setting result to false.
			if (oldVersion < 56) {
				try {
					db.ExecSQL(j.a(2509));
				} catch (Exception) {
				}
				PopulateSLAndSL_SL(db, manager);
				MoveLinksAndDeleteLinkTable(db);
				try {
					db.ExecSQL(j.a(2549));
				} catch (Exception) {
				}
			}

			if (oldVersion < 57) {
				try {
					db.ExecSQL(j.a(2482));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2683));
				} catch (Exception) {
				}
			}

			if (oldVersion < 58) {
				try {
					db.ExecSQL(j.a(2621));
				} catch (Exception) {
				}
				// AddSongLinksTable is also unguarded, so its first failing statement propagates
				// out of Upgrade.
				AddSongLinksTable(db);
			}

			if (oldVersion < 60) {
				try {
					db.ExecSQL(j.a(2807));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2751));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(2941));
				} catch (Exception) {
				}
			}

			// In each of these two groups the statements share one try, so once one fails, the
			// rest of that group are skipped, while the next group still runs.
			if (oldVersion < 61) {
				try {
					db.ExecSQL(j.a(2818));
					db.ExecSQL(j.a(3057));
					db.ExecSQL(j.a(1117));
					db.ExecSQL(j.a(1034));
				} catch (Exception) {
				}
				try {
					db.ExecSQL(j.a(1219));
					db.ExecSQL(j.a(1165));
				} catch (Exception) {
				}
			}


			// The result reflects only the steps that assign or combine into result; all other
			// failures are invisible here.
			return result;
		}

		#region -------------------------------------------------------- V2

		/// <summary>
		/// Runs seven statements in a fixed order with no transaction or exception handling of its
		/// own; the first failure stops the sequence and propagates to the caller.
		/// </summary>
		private static void AddSongLinksTable(SQLiteDatabase a) {
			a.ExecSQL(j.a(15853));
			a.ExecSQL(j.a(16106));
			a.ExecSQL(j.a(16381));
			a.ExecSQL(j.a(16354));
			a.ExecSQL(j.a(14545));
			a.ExecSQL(j.a(14628));
			a.ExecSQL(j.a(14786));
		}

		/// <summary>
		/// Performs up to two single-column updates. Each half runs only when its index is
		/// non-negative and its ContentValues is non-null, so callers pass -1 and null to skip a
		/// half. songId1Therefore2 is a one-element where-argument buffer that both halves share.
		/// Example: (a, 5, 6, 9, -1, cv1, null, args) only sets the first column to 6 on the row
		/// matched by "5".
		/// </summary>
		private static void UpdateLinksForIndexes(SQLiteDatabase a, long songId, int firstIndex, long targetSongId, int targetIndex,
			ContentValues cv1, ContentValues cv2, String[] songId1Therefore2) {

			if (firstIndex >= 0 && cv1 != null) {
				cv1.Put(j.a(14780), firstIndex);
				// Slot 0 must be overwritten before each Update because the same array is reused
				// for the second half with targetSongId.
				songId1Therefore2[0] = songId + "";
				a.Update(j.a(14775), cv1, j.a(14759), songId1Therefore2);
			}

			if (targetIndex >= 0 && cv2 != null) {
				cv2.Put(j.a(14752), targetIndex);
				songId1Therefore2[0] = targetSongId + "";
				a.Update(j.a(14935), cv2, j.a(14759), songId1Therefore2);
			}
		}

		/// <summary>
		/// Runs one transaction over the rows of a query whose selection has the literals 1 and 2
		/// joined into it. For each link it reads the id and type, looks up the related row and,
		/// depending on linkType and firstIndex, rewrites index columns through
		/// UpdateLinksForIndexes. When firstIndex is TYPE_FOURTH it also re-encodes a blob of point
		/// pairs. Each link is handled in its own try/catch, so a failure abandons only that link's
		/// remaining work. The transaction is committed after the loop.
		/// </summary>
		private static void MoveLinksAndDeleteLinkTable(SQLiteDatabase a) {
			// These constants name the four firstIndex values, 0 to 3, that the branches below
			// compare against.
			int TYPE_FIRST = 0;
			int TYPE_SECOND = 1;
			int TYPE_THIRD = 2;
			int TYPE_FOURTH = 3;

			String[] linksSongsColumns = new String[] { j.a(14919), j.a(14916), j.a(14970), j.a(14961) };
			String[] linksColumns = new String[] { j.a(14919), j.a(14951) };

			// Shared by both per-link queries; slot 0 is set to the current linkId before they
			// run.
			Object[] whereArgs = new Object[1];

			// These ContentValues live across all links, so keys put for one link stay present for
			// later links.
			ContentValues linksCV = new ContentValues();
			ContentValues linksSongsCV1st = new ContentValues();
			ContentValues linksSongsCV2nd = new ContentValues();

			String[] songSongWhereArgs = new String[1];

			// A scratch buffer of decoded doubles reused for every link; it is replaced with a
			// larger array when a blob holds more doubles than fit.
			double[] linkPointsArray = new double[4096];

			a.BeginTransaction();
			using (Cursor cLinks = a.Query(j.a(14944), new string[] { j.a(14919), j.a(14864) }, j.a(14859) + 1
			   + j.a(14851) + 2, null, null, null, null)) {
				if (cLinks.MoveToFirst()) {
					do {
						try {
							// GetInt values are widened to long here; the ids are still limited to
							// the int range.
							long linkId = cLinks.GetInt(0);
							int linkType = cLinks.GetInt(1);
							whereArgs[0] = linkId;

							Cursor cSong = a.Query(j.a(14903), linksSongsColumns, j.a(14887), whereArgs, null, null, null);
							// Both indices start at -1, so when the related query finds no row, no
							// branch matches and the TYPE_FOURTH check below fails, skipping the
							// blob step.
							int firstIndex
							 = -1, secondIndex
							 = -1;

							if (cSong.MoveToFirst()) {
								// The values are read by position in the order of
								// linksSongsColumns: an id, then secondIndex, firstIndex and
								// linkDataGoesOnSongId.
								long songId = cSong.GetInt(0);
								secondIndex = cSong.GetInt(1);
								firstIndex = cSong.GetInt(2);
								int linkDataGoesOnSongId = cSong.GetInt(3);

								cSong.Close();

								// For linkType 1, firstIndex values 0, 1 and 2 all set the first
								// column to 6 on the row keyed by linkId; firstIndex 3 gets no
								// update here but still reaches the blob step.
								if (linkType == 1) {
									if (firstIndex == TYPE_FIRST) {
										UpdateLinksForIndexes(a, linkId, 6, songId, -1, linksSongsCV1st, null, songSongWhereArgs);
									} else if (firstIndex == TYPE_SECOND) {
										UpdateLinksForIndexes(a, linkId, 6, songId, -1, linksSongsCV1st, null, songSongWhereArgs);
									} else if (firstIndex == TYPE_THIRD) {
										UpdateLinksForIndexes(a, linkId, 6, songId, -1, linksSongsCV1st, null, songSongWhereArgs);
									}
								} else if (linkType == 2) {
									// For linkType 2, firstIndex maps to a target value in the
									// second table on the row keyed by songId: 0 to 0, 1 to 1 and
									// 3 to 2. For 2, it takes the linkType 1 update plus the extra
									// update below.
									if (firstIndex == TYPE_FIRST) {
										UpdateLinksForIndexes(a, linkId, -1, songId, 0, null, linksSongsCV2nd, songSongWhereArgs);
									} else if (firstIndex == TYPE_SECOND) {
										UpdateLinksForIndexes(a, linkId, -1, songId, 1, null, linksSongsCV2nd, songSongWhereArgs);
										// For firstIndex 1 the stored rectangle is also grown by
										// half of secondIndex on every side.
										ApplyYoutubeScreenshotTransformOnBounds(a, linkPointsArray, linksColumns, whereArgs,
										 linksCV, songSongWhereArgs, secondIndex);
									} else if (firstIndex == TYPE_THIRD) {
										UpdateLinksForIndexes(a, linkId, 6, songId, -1, linksSongsCV1st, null, songSongWhereArgs);
										// A separate ContentValues keeps these three columns out
										// of the shared ones. It sets linkDataGoesOnSongId, 2 and
										// 1 on the row matched by songId.
										ContentValues cv = new ContentValues();
										cv.Put(j.a(15068), linkDataGoesOnSongId);
										cv.Put(j.a(14970), 2);
										cv.Put(j.a(14916), 1);
										songSongWhereArgs[0] = songId + "";

										a.Update(j.a(14903), cv, j.a(15058), songSongWhereArgs);
									} else if (firstIndex == TYPE_FOURTH) {
										UpdateLinksForIndexes(a, linkId, -1, songId, 2, null, linksSongsCV2nd, songSongWhereArgs);
									}
								}
							}

							// Only TYPE_FOURTH goes on to the blob rewrite; continue in a do-while
							// jumps to the MoveToNext test, so the loop still advances.
							if (firstIndex != TYPE_FOURTH) continue;

							// Same whereArgs as before, so this finds the bounds row for the
							// current linkId.
							Cursor cBounds = a.Query(j.a(15045), linksColumns, j.a(13861), whereArgs, null, null, null);
							try {
								if (cBounds.MoveToFirst()) {
									long boundsId = cBounds.GetInt(0);
									byte[] stored = cBounds.GetBlob(1);
									// The blob is a packed run of 8-byte doubles; this counts
									// doubles, not pairs.
									int storedPointCount = stored.Length / 8;
									if (storedPointCount > linkPointsArray.Length) {
										linkPointsArray = new double[storedPointCount];
									}
									int offset = 0;
									int pointCount = 0;
									// Reads 16 bytes, one x/y pair, per step. When the pair just
									// read equals (float.MaxValue, float.MaxValue) and more data
									// follows, the next pair takes its place and the marker pair
									// is written after it, moving the marker one pair later.
									// Example: pairs A, M, B decode to A, B, M with pointCount 6.
									while (offset < stored.Length) {
										linkPointsArray[pointCount++] = BitConverter.ToDouble(stored, offset);
										linkPointsArray[pointCount++] = BitConverter.ToDouble(stored, offset + 8);
										offset += 16;
										// float.MaxValue is widened to double for this comparison,
										// so only values exactly equal to it count as the marker.
										if (offset < stored.Length && linkPointsArray[pointCount - 2] == float.MaxValue && linkPointsArray[pointCount - 1] == float.MaxValue) {
											linkPointsArray[pointCount - 2] = BitConverter.ToDouble(stored, offset);
											linkPointsArray[pointCount - 1] = BitConverter.ToDouble(stored, offset + 8);
											linkPointsArray[pointCount] = float.MaxValue;
											linkPointsArray[pointCount + 1] = float.MaxValue;
											pointCount += 2;
											offset += 16;
										}
									}
									// The new layout is three header doubles (1, pointCount,
									// secondIndex) followed by pointCount doubles, each written
									// little-endian by BinaryWriter. Example: pointCount 6 gives
									// 72 bytes, so the count column stores 9.
									using (var ms = new System.IO.MemoryStream()) {
										using (var bw = new System.IO.BinaryWriter(ms)) {
											bw.Write(1d);
											bw.Write((double)pointCount);
											bw.Write((double)secondIndex);
											for (int i = 0; i < pointCount; i++) {
												bw.Write(linkPointsArray[i]);
											}
											var store = ms.ToArray();
											linksCV.Put(j.a(14036), store.Length / 8);
											linksCV.Put(j.a(14951), store);
											songSongWhereArgs[0] = boundsId + "";

											// Slot 0 now holds boundsId, so the update targets the
											// bounds row just read, not the link id.
											a.Update(j.a(15045), linksCV, j.a(15058), songSongWhereArgs);
										}
									}
								}
							} finally {
								// cBounds is closed even when decoding throws; that exception is
								// then swallowed by the per-link catch.
								if (cBounds != null) {
									cBounds.Close();
								}
							}
						} catch (Exception) {
						}
					} while (cLinks.MoveToNext());
				}
			}
			// The commit happens after the loop whatever happened to individual links, because
			// their exceptions were already caught.
			a.SetTransactionSuccessful();
			a.EndTransaction();
		}

		/// <summary>
		/// Reads the first matching row, takes the first four doubles of its blob as left, top,
		/// right and bottom, grows that rectangle by zoom/2 on every side, and writes back four
		/// doubles with a count of 4. Example: zoom 10 gives padding 5, so (100, 50, 300, 200)
		/// becomes (95, 45, 305, 205).
		/// </summary>
		private static void ApplyYoutubeScreenshotTransformOnBounds(SQLiteDatabase a, double[] b,
		  String[] columns, Object[] whereArgs,
		  ContentValues cv, String[] songId1Therefore2, int zoom) {
			using (Cursor cLinks = a.Query(j.a(13978), columns, j.a(13961), whereArgs, null, null, null)) {
				if (cLinks.MoveToFirst()) {
					long linkId = cLinks.GetInt(0);
					byte[] displayed = cLinks.GetBlob(1);
					int displayedPointCount = displayed.Length / 8;
					if (displayedPointCount > b.Length) {
						b = new double[displayedPointCount];
					}

					// Division by 2.0 keeps the fraction: zoom 5 gives 2.5.
					var padding = zoom / 2.0; // Half zoom

					var left = BitConverter.ToDouble(displayed, 0) - padding;
					var top = BitConverter.ToDouble(displayed, 8) - padding;
					var right = BitConverter.ToDouble(displayed, 16) + padding;
					var bottom = BitConverter.ToDouble(displayed, 24) + padding;
					using (var ms = new System.IO.MemoryStream()) {
						using (var bw = new System.IO.BinaryWriter(ms)) {
							bw.Write(left);
							bw.Write(top);
							bw.Write(right);
							bw.Write(bottom);
							var store = ms.ToArray();
							// Four doubles occupy 32 bytes, so the count column is 32 / 8 = 4.
							cv.Put(j.a(13999), store.Length / 8);
							cv.Put(j.a(12482), store);
							// The shared where-argument slot is overwritten with this row's id,
							// replacing whatever the caller last put there.
							songId1Therefore2[0] = linkId + "";

							a.Update(j.a(13978), cv, j.a(12539), songId1Therefore2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs four data moves in a fixed order (artist rows, default stamps, groups, album art)
		/// and then a series of statements. Nothing here is guarded, so the first exception leaves
		/// Upgrade's version-56 block and Upgrade itself. whereClause and whereArgs are joined into
		/// statement text, not bound as parameters.
		/// </summary>
		private static void PopulateSLAndSL_SL(SQLiteDatabase a, DatabaseManager b) {
			var whereClause = j.a(12518);
			var whereArgs = j.a(12512);

			SetArtistAlbumArt(a, b);
			AddDefaultStamps(a);
			MoveGroups(a);
			MoveAlbumArt(a);

			a.ExecSQL(j.a(12439));

			// This statement is assembled from five pieces, with the two local texts placed
			// between fixed parts.
			a.ExecSQL(j.a(12691) + whereClause + j.a(12859) + whereArgs + j.a(13020));
			a.ExecSQL(j.a(12998));
			a.ExecSQL(j.a(13035));

			a.ExecSQL(j.a(13270));

			a.ExecSQL(j.a(11305));

			a.ExecSQL(j.a(11509));
		}

		/// <summary>
		/// Seven statements run in order without handling; a failure stops the rest and propagates.
		/// </summary>
		private static void MoveGroups(SQLiteDatabase db) {
			db.ExecSQL(j.a(12016));
			db.ExecSQL(j.a(12080));
			db.ExecSQL(j.a(10343));
			db.ExecSQL(j.a(10249));
			db.ExecSQL(j.a(10789));
			db.ExecSQL(j.a(9609));
			db.ExecSQL(j.a(9639));
		}

		/// <summary>
		/// Only the first statement, which has the density as a float appended, has its failure
		/// ignored. The six after it propagate any exception to PopulateSLAndSL_SL.
		/// </summary>
		private static void MoveAlbumArt(SQLiteDatabase db) {
			try {
				var density = (float)DisplayConfig.Density;

				db.ExecSQL(j.a(9825) + density);
			} catch (Exception) {
			}

			db.ExecSQL(j.a(9760));
			db.ExecSQL(j.a(10238));

			db.ExecSQL(j.a(8323));

			db.ExecSQL(j.a(8357));
			db.ExecSQL(j.a(8792));
			db.ExecSQL(j.a(9061));
			db.ExecSQL(j.a(8960));


		}

		/// <summary>
		/// The first pass records, for each mediaType, the highest index in the third column for
		/// each artistId; rows that throw while being read are skipped. The second pass inserts one
		/// row for every index from 0 to that maximum, inside a transaction. Example: artist 7 with
		/// maximum 2 gets rows with index 0, 1 and 2, labels formatted with 1, 2 and 3, and flag
		/// values 1, 0 and 0.
		/// </summary>
		private static void SetArtistAlbumArt(SQLiteDatabase db, DatabaseManager dbManager) {
			var col = j.a(9209);
			var startColumns = new String[] { j.a(9184), j.a(9113), col };
			var c = db.Query(j.a(9200), startColumns, null, null, null, null, null);
			SparseArray<SparseIntArray> artistMap = new SparseArray<SparseIntArray>();
			if (c.MoveToFirst()) {
				do {
					try {
						var mediaType = c.GetInt(0);
						var artistId = c.GetInt(1);
						var indexAlbumArt = c.GetInt(2);

						var idToOldIndex = artistMap[mediaType];
						if (idToOldIndex == null) {
							idToOldIndex = new SparseIntArray();
							artistMap.Put(mediaType, idToOldIndex);
						}
						// The default of -1 makes the first index seen for an artist always win,
						// including index 0.
						var currentOldMax = idToOldIndex.Get(artistId, -1);
						if (indexAlbumArt > currentOldMax) {
							idToOldIndex.Put(artistId, indexAlbumArt);
						}
					} catch (Exception) {
					}

				} while (c.MoveToNext());
			}
			// strPage is a composite format string; String.Format fills its placeholder with the
			// 1-based page number.
			var strPage = StringLoader.Get(j.a(9108));
			db.BeginTransaction();
			// Each iteration puts all five columns again, so nothing stale carries over between
			// inserts from the reused ContentValues.
			var cv = new ContentValues();
			foreach (var mtEntry in artistMap) {

				var mediaType = mtEntry.Key;
				var artistIdToMax = mtEntry.Value;
				foreach (var entry in artistIdToMax) {
					var artistId = entry.Key;
					var max = entry.Value;
					for (int i = 0; i <= max; i++) {
						cv.Put(j.a(9184), mediaType);
						cv.Put(j.a(9113), artistId);

						cv.Put(j.a(9102), String.Format(strPage, i + 1));
						cv.Put(j.a(9097), (i == 0) ? 1 : 0);
						cv.Put(j.a(9089), i);
						db.Insert(j.a(9142), null, cv);
					}
				}
			}
			db.SetTransactionSuccessful();
			db.EndTransaction();
		}

		#endregion -------------------------------------------------------- V2

		#region -------------------------------------------------------- V3 - V4

		/// <summary>
		/// Reads every row (ordered) and keeps ParentId, StampIndex and Scale by column position in
		/// StampRow objects. It then runs three statements and inserts one new row per saved stamp.
		/// Values are captured before those statements run, so the inserts use the pre-statement
		/// data. The size is Scale * 0.12, so Scale 100 gives 12.0, and the text comes from
		/// CreateStampMap.
		/// </summary>
		private static void AddDefaultStamps(SQLiteDatabase db) {
			var colIndex = new List<StampRow>();
			// A null column list returns every column, so the positions 1, 2 and 4 depend on the
			// table's column order.
			var c = db.Query(j.a(9135), null, null, null, null, null, j.a(56677));
			if (c.MoveToFirst()) {
				do {
					var stamp = new StampRow();
					stamp.ParentId = c.GetInt(1);
					stamp.StampIndex = c.GetInt(2);
					stamp.Scale = c.GetInt(4);
					colIndex.Add(stamp);
				} while (c.MoveToNext());
			}
			c.Close();

			db.ExecSQL(j.a(55397));
			db.ExecSQL(j.a(55305));
			db.ExecSQL(j.a(55462));

			SparseArray<String> idxToChar = new SparseArray<String>();
			CreateStampMap(idxToChar);
			var modifier = 0.12;

			db.BeginTransaction();
			var cv = new ContentValues();
			foreach (var stamp in colIndex) {
				try {
					var ourSize = stamp.Scale * modifier;
					// A StampIndex with no entry in the map yields an empty string for both text
					// columns.
					var string1 = idxToChar.Get(stamp.StampIndex, "");
					cv.Put(j.a(55660), stamp.ParentId);
					cv.Put(j.a(55653), MobileSheetsPro.Annotations.StampImage.IMAGE_TYPE_BITMAP);
					cv.Put(j.a(55648), ourSize);
					cv.Put(j.a(55579), string1);
					cv.Put(j.a(55570), Colors.BLACK);
					cv.Put(j.a(55564), 1);
					cv.Put(j.a(55559), string1);
					// Each insert has its own try, so a failing stamp is dropped while the rest
					// are still inserted and committed.
					db.Insert(j.a(9135), null, cv);
				} catch (Exception) {
				}
			}
			db.SetTransactionSuccessful();
			db.EndTransaction();
		}

		/// <summary>
		/// Fills the map with entries for keys 0 through 89, added in ascending key order; it is
		/// public and static, so it can be filled from outside this upgrade path as well.
		/// </summary>
		public static void CreateStampMap(SparseArray<String> indexToCharMap) {
			indexToCharMap.Append(0, j.a(55552));
			indexToCharMap.Append(1, j.a(55593));
			indexToCharMap.Append(2, j.a(55756));
			indexToCharMap.Append(3, j.a(55789));
			indexToCharMap.Append(4, j.a(55694));
			indexToCharMap.Append(5, j.a(55731));
			indexToCharMap.Append(6, j.a(55892));
			indexToCharMap.Append(7, j.a(55926));
			indexToCharMap.Append(8, j.a(55834));
			indexToCharMap.Append(9, j.a(55868));
			indexToCharMap.Append(10, j.a(56030));
			indexToCharMap.Append(11, j.a(56061));
			indexToCharMap.Append(12, j.a(55960));
			indexToCharMap.Append(13, j.a(55988));
			indexToCharMap.Append(14, j.a(56155));
			indexToCharMap.Append(15, j.a(56131));
			indexToCharMap.Append(16, j.a(56168));
			indexToCharMap.Append(17, j.a(56072));
			indexToCharMap.Append(18, j.a(56105));
			indexToCharMap.Append(19, j.a(56279));
			indexToCharMap.Append(20, j.a(54755));
			indexToCharMap.Append(21, j.a(54670));
			indexToCharMap.Append(22, j.a(54714));
			indexToCharMap.Append(23, j.a(54693));
			indexToCharMap.Append(24, j.a(54850));
			indexToCharMap.Append(25, j.a(54885));
			indexToCharMap.Append(26, j.a(54784));
			indexToCharMap.Append(27, j.a(54817));
			indexToCharMap.Append(28, j.a(54979));
			indexToCharMap.Append(29, j.a(55016));
			indexToCharMap.Append(30, j.a(54923));
			indexToCharMap.Append(31, j.a(54970));
			indexToCharMap.Append(32, j.a(54945));
			indexToCharMap.Append(33, j.a(55112));
			indexToCharMap.Append(34, j.a(55153));
			indexToCharMap.Append(35, j.a(55066));
			indexToCharMap.Append(36, j.a(55044));
			indexToCharMap.Append(37, j.a(55083));
			indexToCharMap.Append(38, j.a(55248));
			indexToCharMap.Append(39, j.a(55288));
			indexToCharMap.Append(40, j.a(55197));
			indexToCharMap.Append(41, j.a(55230));
			indexToCharMap.Append(42, j.a(55210));
			indexToCharMap.Append(43, j.a(53324));
			indexToCharMap.Append(44, j.a(53365));
			indexToCharMap.Append(45, j.a(53279));
			indexToCharMap.Append(46, j.a(53265));
			indexToCharMap.Append(47, j.a(53250));
			indexToCharMap.Append(48, j.a(53298));
			indexToCharMap.Append(49, j.a(53284));
			indexToCharMap.Append(50, j.a(53461));
			indexToCharMap.Append(51, j.a(53445));
			indexToCharMap.Append(52, j.a(53494));
			indexToCharMap.Append(53, j.a(53479));
			indexToCharMap.Append(54, j.a(53400));
			indexToCharMap.Append(55, j.a(53385));
			indexToCharMap.Append(56, j.a(53428));
			indexToCharMap.Append(57, j.a(53597));
			indexToCharMap.Append(58, j.a(53573));
			indexToCharMap.Append(59, j.a(53615));
			indexToCharMap.Append(60, j.a(53527));
			indexToCharMap.Append(61, j.a(53506));
			indexToCharMap.Append(62, j.a(53539));
			indexToCharMap.Append(63, j.a(53699));
			indexToCharMap.Append(64, j.a(53734));
			indexToCharMap.Append(65, j.a(53643));
			indexToCharMap.Append(66, j.a(53680));
			indexToCharMap.Append(67, j.a(53842));
			indexToCharMap.Append(68, j.a(53878));
			indexToCharMap.Append(69, j.a(53786));
			indexToCharMap.Append(70, j.a(53761));
			indexToCharMap.Append(71, j.a(53801));
			indexToCharMap.Append(72, j.a(53967));
			indexToCharMap.Append(73, j.a(54005));
			indexToCharMap.Append(74, j.a(53912));
			indexToCharMap.Append(75, j.a(53946));
			indexToCharMap.Append(76, j.a(54106));
			indexToCharMap.Append(77, j.a(54138));
			indexToCharMap.Append(78, j.a(54039));
			indexToCharMap.Append(79, j.a(54022));
			indexToCharMap.Append(80, j.a(54070));
			indexToCharMap.Append(81, j.a(54054));
			indexToCharMap.Append(82, j.a(54228));
			indexToCharMap.Append(83, j.a(54211));
			indexToCharMap.Append(84, j.a(54258));
			indexToCharMap.Append(85, j.a(54242));
			indexToCharMap.Append(86, j.a(54160));
			indexToCharMap.Append(87, j.a(54206));
			indexToCharMap.Append(88, j.a(54189));
			indexToCharMap.Append(89, j.a(52315));
		}

		#endregion -------------------------------------------------------- V3 - V4

		#region -------------------------------------------------------- V4

		/// <summary>
		/// Applies the steps for versions 17 through 42 using the same threshold pattern as
		/// Upgrade. Its result is affected only by UpgradeTo22 and AddGroupSortFields; every other
		/// failure is swallowed.
		/// </summary>
		protected static bool checkOldVersions(SQLiteDatabase db, int oldVersion, int newVersion, DatabaseManager manager) {
			var result = true;
			if (oldVersion < 17) {
				try {
					db.ExecSQL(j.a(52295));
				} catch (Exception) {
				}
			}
			if (oldVersion < 18) {
				try {
					db.ExecSQL(j.a(52233));
				} catch (Exception) {
				}
			}
			// Plain assignment is enough here because result is still true at this point, so no
			// earlier failure is lost.
			if (oldVersion < 22) {
				result = UpgradeTo22(db, manager, oldVersion);
			}
			if (oldVersion < 23) {
				try {
					db.ExecSQL(j.a(52429));
				} catch (Exception) {
				}
			}
			if (oldVersion < 24) {
				try {
					db.ExecSQL(j.a(52359));
				} catch (Exception) {
				}
			}
			if (oldVersion < 25) {
				try {
					db.ExecSQL(j.a(52558));
				} catch (Exception) {
				}
			}
			if (oldVersion < 27) {
				try {
					var modifierMusic = (float)DisplayConfig.Density;
					// InvariantCulture makes the density use a period as the decimal separator
					// whatever the device culture is.
					db.ExecSQL(j.a(52496) + modifierMusic.ToString(CultureInfo.InvariantCulture));
				} catch (Exception) {
				}
			}
			if (oldVersion < 28) {
				try {
					AdjustGroupSortFields(db);
				} catch (Exception) {
				}
			}
			if (oldVersion < 29) {
				try {
					db.ExecSQL(j.a(52687));
				} catch (Exception) {
				}
			}
			// Builds, per song, the set of page positions covered by its linkType 1 rows, then
			// rescales coordinate columns in four tables for the songs that have such rows. Pages
			// are numbered cumulatively in the query's sort order. Example: two linkType 1 rows of
			// 3 and 2 pages for one song mark pages 0 to 4.
			if (oldVersion < 30) {
				try {
					db.BeginTransaction();
					SparseIntArray pagesAtBookStart = new SparseIntArray();
					SparseArray<SparseBooleanArray> linkToSelfBoolean = new SparseArray<SparseBooleanArray>();
					using (Cursor c = db.Query(j.a(52627), new string[] { j.a(52621), j.a(52614), j.a(52668) },
														null, null, null, null, j.a(52663))) {
						if (c.MoveToFirst()) {
							do {
								var linkType = c.GetInt(2);
								// continue inside a do-while goes to the MoveToNext test, so
								// skipped rows still advance the cursor.
								if (linkType != 1) continue;
								var songId = c.GetInt(0);
								var pageOrder = c.GetString(1);
								// pagesAtBookStart holds each song's running page total, so a
								// song's next row starts marking where its previous one ended.
								var currentPageCount = pagesAtBookStart.Get(songId);
								var customPageOrder = new CustomPageOrder(pageOrder);
								var currentAdding = customPageOrder.PageCount;
								var linkMap = linkToSelfBoolean.Get(songId);
								if (linkMap == null) {
									linkMap = new SparseBooleanArray();
									linkToSelfBoolean.Put(songId, linkMap);
								}
								// The loop counter is named j, so inside this loop that name
								// refers to the int and not to the class used elsewhere.
								for (int j = 0; j < currentAdding; j++) {
									linkMap.Put(j + currentPageCount, true);
								}

								currentPageCount += currentAdding;
								pagesAtBookStart.Put(songId, currentPageCount);
							} while (c.MoveToNext());
						}
					}

					using (Cursor c = db.Query(j.a(53229), new string[] { j.a(52663), j.a(53224), j.a(53219),
				j.a(53151), j.a(53145), j.a(53138), j.a(52621) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							ContentValues cv = new ContentValues();
							do {
								try {
									var songId = c.GetInt(6);
									// Songs with no linkType 1 rows have no map and are left
									// unchanged.
									var linkMap = linkToSelfBoolean.Get(songId);
									if (linkMap == null) continue;

									var eachBookPage = c.GetInt(5);
									// Only rows whose page position in column 5 was marked are
									// scaled in this table.
									var isLinkedToSelf = linkMap.Get(eachBookPage, false);
									if (!isLinkedToSelf) continue;
									// Scaled by 0.45 and then truncated by the int cast: 100
									// becomes 45, and 101 (45.45) also becomes 45.
									cv.Put(j.a(53224), (int)(c.GetInt(1) * 0.45f));
									cv.Put(j.a(53219), (int)(c.GetInt(2) * 0.45f));
									cv.Put(j.a(53151), (int)(c.GetInt(3) * 0.45f));
									cv.Put(j.a(53145), (int)(c.GetInt(4) * 0.45f));
									db.Update(j.a(53229), cv, j.a(53121), new string[] { c.GetInt(0).ToString() });
								} catch (Exception) {
								}
							} while (c.MoveToNext());
						}
					}

					using (Cursor c = db.Query(j.a(53178), new string[] { j.a(52663), j.a(53162),
							j.a(53157),
				j.a(52621) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							ContentValues cv = new ContentValues();
							do {
								try {
									var songId = c.GetInt(3);
									var linkMap = linkToSelfBoolean.Get(songId);
									if (linkMap == null) continue;
									// This table and the next two are scaled by 2.2222223, roughly
									// 1/0.45, for every row of an affected song, whatever its
									// page. Example: 45.0 becomes about 100.0.
									cv.Put(j.a(53162), c.GetFloat(1) * 2.2222223f);
									cv.Put(j.a(53157), c.GetFloat(2) * 2.2222223f);
									db.Update(j.a(53178), cv, j.a(53121), new string[] { c.GetInt(0).ToString() });
								} catch (Exception) {
								}
							} while (c.MoveToNext());
						}
					}

					using (Cursor c = db.Query(j.a(51295), new string[] { j.a(52663), j.a(51289),
				j.a(51278), j.a(51267), j.a(51322), j.a(52621) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							ContentValues cv = new ContentValues();
							do {
								try {
									var songId = c.GetInt(5);
									var linkMap = linkToSelfBoolean.Get(songId);
									if (linkMap == null) continue;
									cv.Put(j.a(51289), c.GetFloat(1) * 2.2222223f);
									cv.Put(j.a(51278), c.GetFloat(2) * 2.2222223f);
									cv.Put(j.a(51267), c.GetFloat(3) * 2.2222223f);
									cv.Put(j.a(51322), c.GetFloat(4) * 2.2222223f);
									db.Update(j.a(51295), cv, j.a(53121), new string[] { c.GetInt(0).ToString() });
								} catch (Exception) {
								}
							} while (c.MoveToNext());
						}
					}

					using (Cursor c = db.Query(j.a(51313), new string[] { j.a(52663), j.a(51301),
				j.a(51226), j.a(52621) }, null, null, null, null, null)) {
						if (c.MoveToFirst()) {
							ContentValues cv = new ContentValues();
							do {
								try {
									var songId = c.GetInt(3);
									SparseBooleanArray linkMap = linkToSelfBoolean.Get(songId);
									if (linkMap == null) continue;
									// The int cast truncates: 10 * 2.2222223 = 22.22 becomes 22.
									cv.Put(j.a(51301), (int)(c.GetInt(1) * 2.2222223f));
									cv.Put(j.a(51226), (int)(c.GetInt(2) * 2.2222223f));
									db.Update(j.a(51313), cv, j.a(53121), new string[] { c.GetInt(0).ToString() });
								} catch (Exception) {
								}
							} while (c.MoveToNext());
						}
					}

					// Row failures are already caught, so this is skipped only by an error outside
					// them. In that case the finally block ends the transaction unmarked, and all
					// four tables are rolled back together.
					db.SetTransactionSuccessful();
				} catch (Exception) {
				} finally {
					db.EndTransaction();
				}
			}
			if (oldVersion < 31) {
				try {
					db.ExecSQL(j.a(51214));
				} catch (Exception) {
				}
			}

			if (oldVersion < 32) {
				try {
					// Both configured sizes are appended as text; if the first statement fails,
					// the second is skipped as well.
					db.ExecSQL(j.a(51396) + TextConfig.TabSize);
					db.ExecSQL(j.a(51328) + TextConfig.ChorusSize);
				} catch (Exception) {
				}
			}

			if (oldVersion < 33) {
				try {
					// A FixKeys failure is ignored, and AddSortFields still runs, outside any try.
					FixKeys(db);
				} catch (Exception) {
				}
				AddSortFields(db);
			}

			if (oldVersion < 34) {
				try {
					db.ExecSQL(j.a(51577));
				} catch (Exception) {
				}
				try {
					MoveNotes(db);
				} catch (Exception) {
				}
			}

			if (oldVersion < 35) {
				// Combined with &=, so a false from UpgradeTo22 is kept.
				result &= AddGroupSortFields(db);
			}

			if (oldVersion < 36) {
				try {
					// Both statements receive the same timestamp value, taken once.
					var nowEpoch = TimeUtils.GetCurrentTimeAsMillis();
					db.ExecSQL(j.a(50366) + nowEpoch);
					db.ExecSQL(j.a(50496) + nowEpoch);
				} catch (Exception) {
				}
			}
			if (oldVersion < 37) {
				try {
					db.ExecSQL(j.a(50433));
				} catch (Exception) {
				}
			}

			if (oldVersion < 39) {
				try {
					db.ExecSQL(j.a(50624) + DisplayConfig.SongNotesTextSize);
					db.ExecSQL(j.a(50565) + DisplayConfig.SongNotesTextSize);
				} catch (Exception) {
				}
			}
			if (oldVersion < 40) {
				try {
					db.ExecSQL(j.a(50755));
					db.ExecSQL(j.a(50701));
					db.ExecSQL(j.a(50903));
				} catch (Exception) {
				}
			}

			// For versions before 41, SwitchAnnotationPoints runs first. The flag passed on to
			// UpdateAnnPointEndianness is true only when SwitchAnnotationPoints threw.
			if (oldVersion < 42) {
				var tableNewlyCreated = false;
				if (oldVersion < 41) {
					try {
						SwitchAnnotationPoints(db);
					} catch (Exception) {
						tableNewlyCreated = true;
					}
				}
				try {
					UpdateAnnPointEndianness(db, tableNewlyCreated);
				} catch (Exception) {
				}
			}

			return result;
		}

		/// <summary>
		/// Probes one row and checks whether its text starts with a fixed prefix. If there is no
		/// row, an error or no match, it returns without changes. Otherwise it reverses the byte
		/// order of every 8-byte value in each blob, two values per 16-byte step, all inside one
		/// transaction. A converted blob is written back when tableExisted is false, or once an
		/// earlier row has thrown.
		/// </summary>
		protected static void UpdateAnnPointEndianness(SQLiteDatabase db, bool tableExisted) {
			var first = false;
			Cursor c = null;
			var anyErrors = false;
			try {
				c = db.Query(j.a(49571), new string[] { j.a(49861) }, null, null, null, null, j.a(49856), j.a(49917));
				if (c.MoveToFirst()) {
					try {
						first = c.GetString(0).StartsWith(j.a(49915));
					} catch (Exception) {
					}
				}
			} catch (Exception) {
			}
			if (c != null)
				c.Close();
			// This early return happens before any transaction is started, so nothing needs
			// ending.
			if (!first) return;
			Cursor c2 = db.Query(j.a(49913), new string[] { j.a(49856), j.a(49896) }, null, null, null, null, j.a(49856));
			db.BeginTransaction();
			var cv = new ContentValues();
			if (c2.MoveToFirst()) {
				do {
					try {
						var id = c2.GetInt(0);
						var store = c2.GetBlob(1);
						// toSwap is reused for every 8-byte value; Array.Reverse turns bytes
						// 01..08 into 08..01.
						var toSwap = new byte[8];
						using (System.IO.MemoryStream output = new System.IO.MemoryStream(store.Length)) {
							using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(output)) {
								using (System.IO.MemoryStream input = new System.IO.MemoryStream(store)) {
									var i = 0;
									while (i < store.Length) {
										input.Read(toSwap, 0, 8);
										Array.Reverse(toSwap);
										bw.Write(toSwap);

										input.Read(toSwap, 0, 8);
										Array.Reverse(toSwap);
										bw.Write(toSwap);

										// The position advances by one x/y pair per pass, matching
										// the two reads above.
										i += 16; // 2 doubles = 16 bytes
									}
								}
							}
							// MemoryStream.ToArray still works after the writer has closed the
							// stream, so the converted bytes are available here.
							store = output.ToArray();
						}

						// The non-short-circuit | evaluates both operands; for these bools the
						// result is the same as ||.
						if (!tableExisted | anyErrors) {
							cv.Put(j.a(49896), store);
							db.Update(j.a(49913), cv, j.a(49889), new string[] { id + "" });
						}

					} catch (Exception) {
						anyErrors = true;
					}
				} while (c2.MoveToNext());
			}
			c2.Close();
			db.SetTransactionSuccessful();
			db.EndTransaction();
		}

		/// <summary>
		/// For each row of one table, reads its points in order, packs each x/y pair as two doubles
		/// into a single blob, and inserts one row with the id, the blob and the count of doubles.
		/// Then it runs a final statement. Example: three points give 48 bytes and a count of 6; a
		/// row with no points still gets an empty blob with count 0. Exceptions propagate to
		/// checkOldVersions.
		/// </summary>
		protected static void SwitchAnnotationPoints(SQLiteDatabase db) {
			using (Cursor c = db.Query(j.a(49818), new string[] { j.a(49802) }, null, null, null, null, null)) {
				if (c.MoveToFirst()) {
					do {
						var paintId = c.GetInt(0);
						using (Cursor points = db.Query(j.a(49799), new string[] { j.a(49848), j.a(49841) },
							j.a(49834), new string[] { paintId + "" }, null, null, j.a(49802))) {
							// The 1200-byte capacity is only a starting size; the stream grows as
							// needed.
							using (System.IO.MemoryStream output = new System.IO.MemoryStream(1200)) {
								using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(output)) {
									if (points.MoveToFirst()) {
										do {
											bw.Write(points.GetDouble(0));
											bw.Write(points.GetDouble(1));
										} while (points.MoveToNext());
									}
								}
								var store = output.ToArray();
								ContentValues cv = new ContentValues();
								cv.Put(j.a(50009), paintId);
								cv.Put(j.a(49996), store);
								cv.Put(j.a(49989), store.Length / 8);
								db.Insert(j.a(50047), null, cv);
							}
						}
					} while (c.MoveToNext());
				}
			}

			db.ExecSQL(j.a(50030));
		}

		/// <summary>
		/// Runs three statements against the GROUP_TABLE of each of the eleven listed groups; the
		/// last two have the timestamp appended. Failures for a single group are ignored. Only the
		/// two final statements can make the method return false.
		/// </summary>
		protected static bool AddGroupSortFields(SQLiteDatabase db) {
			try {
				var nowEpoch = TimeUtils.GetCurrentTimeAsMillis();

				var arrayOfLists = new DbColumnList[] { Setlist._dbList, Collection._dbList, Artist._dbList, Album._dbList, Genre._dbList, Key._dbList, SourceType._dbList, CustomGroup._dbList, Composer._dbList, Signature._dbList, Year._dbList };
				foreach (var dbList in arrayOfLists) {
					try {
						db.ExecSQL(j.a(49940) + dbList.GROUP_TABLE + j.a(49927));
						db.ExecSQL(j.a(49940) + dbList.GROUP_TABLE + j.a(50143) + nowEpoch);
						db.ExecSQL(j.a(49940) + dbList.GROUP_TABLE + j.a(50166) + nowEpoch);
					} catch (Exception) {
					}
				}

				db.ExecSQL(j.a(50060) + nowEpoch);

				db.ExecSQL(j.a(64590) + nowEpoch);
			} catch (Exception) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Inside one transaction, copies each row's text (null becomes "") into a new row of
		/// another table with two zero columns, then copies column 2 to the song's row in a third
		/// table. A final statement runs before the commit. Per-row failures are skipped; any other
		/// exception leaves the transaction unmarked, so finally rolls it all back.
		/// </summary>
		protected static void MoveNotes(SQLiteDatabase db) {
			db.BeginTransaction();
			try {
			using (Cursor c = db.Query(j.a(64527), new string[] { j.a(64517), j.a(64574), j.a(64568) },
																	null, null, null, null, null)) {
				if (c.MoveToFirst()) {
					do {
						try {
							var songId = c.GetInt(0);
							var content = c.GetString(1);
							if (content == null) {
								content = "";
							}

							var cv = new ContentValues();
							cv.Put(j.a(64517), songId);
							cv.Put(j.a(64553), 0);
							cv.Put(j.a(64733), 0);
							cv.Put(j.a(64574), content);
							db.Insert(j.a(64717), null, cv);
							// The insert columns are cleared so that the following Update writes
							// only the one column.
							cv.Clear();
							cv.Put(j.a(64568), c.GetInt(2));
							db.Update(j.a(64827), cv, j.a(63816), new string[] { songId + "" });
						} catch (Exception) {
						}
					} while (c.MoveToNext());
				}
			}
			db.ExecSQL(j.a(63809));
			db.SetTransactionSuccessful();
			} finally {
				db.EndTransaction();
			}
		}

		/// <summary>
		/// Lowers key and capo by one each, clamped at zero: 0 and 1 both become 0, and 5 becomes
		/// 4. The transaction starts only when there are rows. An exception stops the loop, but the
		/// rows already updated are still committed, because SetTransactionSuccessful follows the
		/// catch.
		/// </summary>
		protected static void FixKeys(SQLiteDatabase db) {
			using (Cursor c = db.Query(j.a(63852),
					  new string[] { j.a(63768), j.a(63765), j.a(63752) }, null, null, null, null, j.a(63768))) {
				if (c.MoveToFirst()) {
					db.BeginTransaction();
					ContentValues cv = new ContentValues();
					try {
						do {
							var songId = c.GetInt(0);
							var key = c.GetInt(1);
							key -= 1;
							if (key < 0) {
								key = 0;
							}
							var capo = c.GetInt(2);
							capo -= 1;
							if (capo < 0) {
								capo = 0;
							}
							cv.Put(j.a(63765), key);
							cv.Put(j.a(63752), capo);
							db.Update(j.a(63852), cv, j.a(63748), new string[] { songId + "" });
						} while (c.MoveToNext());
					} catch (Exception) {
					}
					db.SetTransactionSuccessful();
					db.EndTransaction();
				}
			}
		}

		/// <summary>
		/// Each of the ten statements is tried independently, so one failure does not block the
		/// others.
		/// </summary>
		protected static void AddSortFields(SQLiteDatabase db) {
			try {
				db.ExecSQL(j.a(63805));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(63943));
			} catch (Exception) {
			}

			try {
				db.ExecSQL(j.a(63887));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(64083));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(64026));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(64222));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(64231));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(64179));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(64377));
			} catch (Exception) {
			}
			try {
				db.ExecSQL(j.a(64318));
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Probes queryTable for one column and, if that fails, for an alternative column, which
		/// also extends displayText. If both probes fail, an extra statement runs, and if that also
		/// fails, hasBackup becomes false. The later statements are built from these flags and are
		/// unguarded; checkOldVersions swallows their failure.
		/// </summary>
		private static void AdjustGroupSortFields(SQLiteDatabase db) {
			var queryTable = j.a(64456);
			var displayText = j.a(62064);
			var firstDecline = false;
			var hasBackup = true;

			try {
				using (Cursor c = db.Query(queryTable, new string[] { j.a(62064) }, null, null, null, null, null, j.a(62056))) {
					// The result of MoveToFirst is ignored; the probe matters only for whether
					// Query throws.
					c.MoveToFirst();
				}
			} catch (Exception) {
				try {
					using (Cursor c = db.Query(queryTable, new string[] { j.a(62054) }, null, null, null, null, null, j.a(62056))) {
						c.MoveToFirst();
						displayText = displayText + j.a(61977);
					}
				} catch (Exception) {
					firstDecline = true;
				}
			}
			var modifierMusic = DisplayConfig.Density.ToString(CultureInfo.InvariantCulture);

			if (firstDecline) {
				try {
					db.ExecSQL(j.a(61971) + queryTable + j.a(61958) + modifierMusic);
				} catch (Exception) {
					hasBackup = false;
				}
			}

			db.ExecSQL(j.a(61987) + queryTable + j.a(62155) + modifierMusic + j.a(62460));

			// The statement is built from fixed pieces; the two hasBackup pieces are included
			// together or left out together.
			var queryStringBuilder = new StringBuilder();
			queryStringBuilder.Append(j.a(62458) + queryTable + j.a(62445));
			if (hasBackup) {
				queryStringBuilder.Append(j.a(60527));
			}
			queryStringBuilder.Append(j.a(60518));
			if (hasBackup) {
				queryStringBuilder.Append(j.a(60647) + displayText);
			}
			queryStringBuilder.Append(j.a(60645) + queryTable);

			db.ExecSQL(queryStringBuilder.ToString());
			db.ExecSQL(j.a(60574) + queryTable);

			db.ExecSQL(j.a(60562));

			db.ExecSQL(j.a(60837) + queryTable + j.a(61307));
			db.ExecSQL(j.a(60574) + queryTable + j.a(61307));

			db.ExecSQL(j.a(61299));
		}

		/// <summary>
		/// Six statements run in order with no handling. Because UpgradeTo22 calls this inside its
		/// transaction, a failure rolls back everything that transaction has done so far.
		/// </summary>
		private static void SetSortValues(SQLiteDatabase db) {
			db.ExecSQL(j.a(61228));

			db.ExecSQL(j.a(59736));
			db.ExecSQL(j.a(59801));
			db.ExecSQL(j.a(59784));
			db.ExecSQL(j.a(60369));
			db.ExecSQL(j.a(58416));
		}

		/// <summary>
		/// Looks up an existing row by its text; if none exists, inserts one and uses the returned
		/// row id cast to int. When the id is non-negative, it also inserts a row pairing that id
		/// with songId. The id is returned to the caller.
		/// </summary>
		private static int InsertGenre(SQLiteDatabase db, int songId, String genreStr) {
			var id = -1;
			ContentValues cv = new ContentValues();

			using (Cursor gQ = db.Query(j.a(58584), new string[] { j.a(58576) }, j.a(58573), new string[] { genreStr }, null, null, null)) {
				if (gQ.MoveToFirst()) {
					id = gQ.GetInt(0);
				} else {
					cv.Put(j.a(58564), genreStr);
					id = (int)db.Insert(j.a(58584), null, cv);
				}
				if (id >= 0) {
					cv.Clear();
					cv.Put(j.a(58623), id);
					cv.Put(j.a(58614), songId);
					db.Insert(j.a(58607), null, cv);
				}

				return id;
			}
		}

		/// <summary>
		/// Same lookup-or-insert pattern as InsertGenre, against a different pair of tables.
		/// </summary>
		private static int InsertKeys(SQLiteDatabase db, int songId, String keyStr) {
			var id = -1;
			ContentValues cv = new ContentValues();

			using (Cursor gQ = db.Query(j.a(58594), new string[] { j.a(58524) }, j.a(58521), new string[] { keyStr }, null, null, null)) {
				if (gQ.MoveToFirst()) {
					id = gQ.GetInt(0);
				} else {
					cv.Put(j.a(58511), keyStr);
					id = (int)db.Insert(j.a(58594), null, cv);
				}
				if (id >= 0) {
					cv.Clear();
					cv.Put(j.a(58505), id);
					cv.Put(j.a(58498), songId);
					db.Insert(j.a(58555), null, cv);
				}

				return id;
			}
		}

		/// <summary>
		/// Same lookup-or-insert pattern again, for the text value str.
		/// </summary>
		private static int InsertYears(SQLiteDatabase db, int songId, String str) {
			var id = -1;
			ContentValues cv = new ContentValues();

			using (Cursor gQ = db.Query(j.a(58545), new string[] { j.a(58538) }, j.a(58535), new string[] { str }, null, null, null)) {
				if (gQ.MoveToFirst()) {
					id = gQ.GetInt(0);
				} else {
					cv.Put(j.a(58718), str);
					id = (int)db.Insert(j.a(58545), null, cv);
				}
				if (id >= 0) {
					cv.Clear();
					cv.Put(j.a(58713), id);
					cv.Put(j.a(58705), songId);
					db.Insert(j.a(58698), null, cv);
				}

				return id;
			}
		}

		/// <summary>
		/// Takes an id that already exists and only inserts the pairing row, and only when the id
		/// is non-negative.
		/// </summary>
		private static void InsertComposers(SQLiteDatabase db, int songId, int id) {
			if (id >= 0) {
				ContentValues cv = new ContentValues();
				cv.Put(j.a(58750), id);
				cv.Put(j.a(58737), songId);
				db.Insert(j.a(58730), null, cv);
			}
		}

		/// <summary>
		/// Same lookup-or-insert pattern as InsertGenre, but the resulting id is not returned.
		/// </summary>
		private static void InsertSignature(SQLiteDatabase db, int songId, String sigStr) {
			var id = -1;
			ContentValues cv = new ContentValues();

			using (Cursor sigQ = db.Query(j.a(58650), new string[] { j.a(58646) }, j.a(58643), new string[] { sigStr }, null, null, null)) {
				if (sigQ.MoveToFirst()) {
					id = sigQ.GetInt(0);
				} else {
					cv.Put(j.a(58634), sigStr);
					id = (int)db.Insert(j.a(58650), null, cv);
				}
				if (id >= 0) {
					cv.Clear();
					cv.Put(j.a(58629), id);
					cv.Put(j.a(58687), songId);
					db.Insert(j.a(58680), null, cv);
				}
			}
		}

		/// <summary>
		/// Inserts each listed value only when the query finds no row already holding it, so
		/// running this again adds no duplicates.
		/// </summary>
		private static void UpdateTags(SQLiteDatabase db) {
			ContentValues cv = new ContentValues();
			var tagValues = new String[] { j.a(58671), j.a(58662), j.a(58845),
				j.a(58833), j.a(58826), j.a(58817), j.a(58871), j.a(58865), j.a(58855), j.a(59199),
				j.a(59186), j.a(59178), j.a(59172), j.a(59352), j.a(59346), j.a(59341), j.a(59333), j.a(57855),
				j.a(57850), j.a(57844), j.a(57838), j.a(57829), j.a(57758), j.a(57752), j.a(57748),
				j.a(57743), j.a(57790), j.a(57782), j.a(57778), j.a(57773), j.a(57762), j.a(57947), j.a(57941), j.a(57935) };
			foreach (var type in tagValues) {
				using (Cursor tpQ = db.Query(j.a(57927), new string[] { j.a(57920) }, j.a(57981), new string[] { type+"" }, null, null, null)) {
					if (!tpQ.MoveToFirst()) {
						cv.Clear();
						cv.Put(j.a(57972), type);
						db.Insert(j.a(57927), null, cv);
					}
				}
			}
		}

		/// <summary>
		/// Inserts the six values one by one with no existence check, clearing the reused
		/// ContentValues each time.
		/// </summary>
		private static void InsertSourceTypes(SQLiteDatabase db) {
			ContentValues cv = new ContentValues();
			var sourceTypeValues = new String[] { j.a(57967), j.a(57955),
				j.a(57887), j.a(57880), j.a(57873), j.a(57862) };

			foreach (var type in sourceTypeValues) {
				cv.Clear();
				cv.Put(j.a(57919), type);
				db.Insert(j.a(57914), null, cv);
			}
		}

		/// <summary>
		/// Inserts one row per entry of Key.DEFAULT_KEYS, with no existence check.
		/// </summary>
		private static void InsertDefaultKeys(SQLiteDatabase db) {
			ContentValues cv = new ContentValues();
			foreach (var type in Key.DEFAULT_KEYS) {
				cv.Clear();
				cv.Put(j.a(57903), type);
				db.Insert(j.a(57898), null, cv);
			}
		}

		/// <summary>
		/// First seeds the lookup tables. Then it loads several tables fully into in-memory maps
		/// keyed by song id, and afterwards walks the main cursor, inserting file links, URL links
		/// and group rows for each song. All maps are built before the main loop, so rows inserted
		/// during the loop do not change what it sees.
		/// </summary>
		private static void MoveSongLinksLibraryPositions(SQLiteDatabase db) {
			UpdateTags(db);
			InsertDefaultKeys(db);
			InsertSourceTypes(db);

			using (var c = db.Query(j.a(57894), new String[] { j.a(57888), j.a(58077), j.a(58072), j.a(58065),
				j.a(58059), j.a(58048), j.a(58106),
				j.a(58093), j.a(58089) }, null, null, null, null, j.a(58080))) {

				var groupColumns = new String[] {j.a(58010), j.a(57998), j.a(57994), j.a(57987),
				j.a(58044), j.a(58033)};
				var linkCV = new ContentValues();

				// Maps a song id to its file texts in query order; a song with several rows
				// collects several entries.
				var songToLocativeFileMap = new Dictionary<int, List<String>>();
				using (var c_songLinks = db.Query(j.a(58026), new string[] { j.a(58019), j.a(58205) }, null, null, null, null, j.a(57888))) {
					if (c_songLinks.MoveToFirst()) {
						do {
							var songId = c_songLinks.GetInt(1);
							List<String> fileArray = null;
							if (!songToLocativeFileMap.TryGetValue(songId, out fileArray)) {
								fileArray = new List<string>();
								songToLocativeFileMap[songId] = fileArray;
							}
							fileArray.Add(c_songLinks.GetString(0));
						} while (c_songLinks.MoveToNext());
					}
				}

				// Two parallel lists per song, appended from the same row, so index i in one
				// matches index i in the other.
				var songIdToUrls = new Dictionary<int, List<String>>();
				var songIdToCopiedUrlType = new Dictionary<int, List<String>>();
				using (var c_songLinks = db.Query(j.a(58198), new string[] { j.a(58080), j.a(58191), j.a(58205) }, null, null, null, null, j.a(57888))) {
					if (c_songLinks.MoveToFirst()) {
						do {
							var songId = c_songLinks.GetInt(2);

							List<String> urlValue = null;
							if (!songIdToUrls.TryGetValue(songId, out urlValue)) {
								urlValue = new List<string>();
								songIdToUrls[songId] = urlValue;
							}
							urlValue.Add(c_songLinks.GetString(0));

							List<String> urlTypeValue = null;
							if (!songIdToCopiedUrlType.TryGetValue(songId, out urlTypeValue)) {
								urlTypeValue = new List<String>();
								songIdToCopiedUrlType[songId] = urlTypeValue;
							}
							urlTypeValue.Add(c_songLinks.GetString(1));
						} while (c_songLinks.MoveToNext());
					}
				}


				// Used only as a presence set of ids; the stored value is always true.
				var songIdToTagMap = new Dictionary<int, bool>();
				using (var tagLib = db.Query(j.a(58186), new string[] { j.a(57888) }, null, null, null, null, null)) {
					if (tagLib.MoveToFirst()) {
						do {
							songIdToTagMap[tagLib.GetInt(0)] = true;
						} while (tagLib.MoveToNext());
					}
				}

				// Indexer assignment overwrites, so when a song appears more than once, the last
				// row read wins.
				var songIdToTagSongIndex = new Dictionary<int, int>();
				using (var c_tag = db.Query(j.a(58180), new string[] { j.a(58234), j.a(58205) }, null, null, null, null, null)) {
					if (c_tag.MoveToFirst()) {
						do {
							songIdToTagSongIndex[c_tag.GetInt(1)] = c_tag.GetInt(0);
						} while (c_tag.MoveToNext());
					}
				}

				var songIdToNotesMap = new Dictionary<int, bool>();
				using (var noteLib = db.Query(j.a(58227), new string[] { j.a(57888) }, null, null, null, null, null)) {
					if (noteLib.MoveToFirst()) {
						do {
							songIdToNotesMap[noteLib.GetInt(0)] = true;
						} while (noteLib.MoveToNext());
					}
				}

				var songIdToTagNote = new Dictionary<int, int>();
				using (var c_tag = db.Query(j.a(58219), new string[] { j.a(58142), j.a(58205) }, null, null, null, null, null)) {
					if (c_tag.MoveToFirst()) {
						do {
							songIdToTagNote[c_tag.GetInt(1)] = c_tag.GetInt(0);
						} while (c_tag.MoveToNext());
					}
				}

				var songIdToSetlistMap = new Dictionary<int, bool>();
				using (var setlist = db.Query(j.a(58133), new string[] { j.a(57888) }, null, null, null, null, null)) {
					if (setlist.MoveToFirst()) {
						do {
							songIdToSetlistMap[setlist.GetInt(0)] = true;
						} while (setlist.MoveToNext());
					}
				}

				var songIdToSetlist = new Dictionary<int, int>();
				using (var c_tag = db.Query(j.a(58126), new string[] { j.a(58114), j.a(58205) }, null, null, null, null, null)) {
					if (c_tag.MoveToFirst()) {
						do {
							songIdToSetlist[c_tag.GetInt(1)] = c_tag.GetInt(0);
						} while (c_tag.MoveToNext());
					}
				}

				// Maps text to id; a repeated text keeps the id of the last row read.
				var contentMap = new Dictionary<String, int>();
				using (var c_source = db.Query(j.a(58059), new string[] { j.a(57888), j.a(58170) }, null, null, null, null, null)) {
					if (c_source.MoveToFirst()) {
						do {
							contentMap[c_source.GetString(1)] = c_source.GetInt(0);
						} while (c_source.MoveToNext());
					}
				}

				if (c.MoveToFirst()) {
					do {
						var id = c.GetInt(0);
						var ids = new string[] { id + "" };
						var genre = c.GetString(1);
						var key = c.GetString(2);
						var signature = c.GetString(3);
						var rank = c.GetInt(4);
						var year = c.GetInt(5);
						var composer = c.GetInt(6);
						var tempo = c.GetInt(7);
						var notes = c.GetString(8);
						if (notes == null) {
							notes = "";
						}

						// A positive tempo n selects Key.DEFAULT_KEYS[n - 1]; for example tempo 1
						// uses entry 0. Zero or negative values insert nothing.
						if (tempo > 0) {
							InsertSignature(db, id, Key.DEFAULT_KEYS[tempo - 1]);
						}

						List<String> locativeFiles = null;
						if (songToLocativeFileMap.TryGetValue(id, out locativeFiles)) {
							if (locativeFiles.Count > 0) {
								foreach (var locativeFile in locativeFiles) {
									var type = FilePath.DetermineFileType(locativeFile);
									linkCV.Clear();
									linkCV.Put(j.a(58205), id);
									linkCV.Put(j.a(40282), locativeFile);
									// The flag is 1 when the file text contains either of two
									// fixed substrings.
									linkCV.Put(j.a(40277), (locativeFile.Contains(j.a(40270)) || locativeFile.Contains(j.a(40268))) ? 1 : 0);
									linkCV.Put(j.a(58170), type);
									if (type == 1) {
										// For type 1 the text joins composer + 1 and composer +
										// year with a separator; for example composer 2 and year 3
										// give "3", the separator, then "5".
										linkCV.Put(j.a(40266), (composer + 1) + j.a(40256) + (composer + year));
									} else {
										linkCV.Put(j.a(40266), j.a(40318));
									}
									linkCV.Put(j.a(40305), 0);
									linkCV.Put(j.a(40622), 0);

									linkCV.Put(j.a(58089), notes);
									db.Insert(j.a(40609), null, linkCV);
								}
							}
						}

						List<String> urls = null;
						List<String> urlTypes = null;
						songIdToUrls.TryGetValue(id, out urls);
						songIdToCopiedUrlType.TryGetValue(id, out urlTypes);
						// URL types drive this loop; when there are fewer display entries than
						// types, each missing display value becomes an empty string.
						if (urlTypes != null && urlTypes.Count > 0) {
							var urlCount = urlTypes.Count;
							var urlDisplayCount = urls.Count;

							for (int i = 0; i < urlCount; i++) {
								var url = urlTypes[i];
								linkCV.Clear();
								linkCV.Put(j.a(58205), id);
								linkCV.Put(j.a(58080), (i < urlDisplayCount) ? urls[i] : "");
								linkCV.Put(j.a(58191), url);
								linkCV.Put(j.a(40305), 0);
								linkCV.Put(j.a(40622), 0);
								linkCV.Put(j.a(40795), url.Contains(j.a(40270)) || url.Contains(j.a(40268)) ? 1 : 0);
								linkCV.Put(j.a(40784), 0);
								var itemType = 0;
								linkCV.Put(j.a(40775), itemType);
								linkCV.Put(j.a(40768), itemType);
								db.Insert(j.a(40819), null, linkCV);
							}
						}

						// When the song has no recorded index, or a negative one, a new pairing is
						// inserted through InsertKeys. Otherwise, when that index is missing from
						// songIdToTagMap, the song's rows in that table are deleted.
						var tagSongIndex = -1;
						if (genre.Length > 0) {
							if (!songIdToTagSongIndex.TryGetValue(id, out tagSongIndex) || tagSongIndex < 0) {
								tagSongIndex = InsertKeys(db, id, genre);
							} else {
								bool canBreak = false;
								if (!songIdToTagMap.TryGetValue(tagSongIndex, out canBreak)) {
									db.Delete(j.a(58180), j.a(40808), ids);
								}
							}
						}
						// Same check as above, using the note maps and InsertGenre.
						var notesSongIndex = -1;
						if (key.Length > 0) {
							if (!songIdToTagNote.TryGetValue(id, out notesSongIndex) || notesSongIndex < 0) {
								notesSongIndex = InsertGenre(db, id, key);
							} else {
								bool canBreak = false;
								if (!songIdToNotesMap.TryGetValue(notesSongIndex, out canBreak)) {
									db.Delete(j.a(58219), j.a(40808), ids);
								}
							}
						}

						// Same check again, using the setlist maps and InsertYears.
						var setlistSongIndex = -1;
						if (signature.Length > 0) {
							if (!songIdToSetlist.TryGetValue(id, out setlistSongIndex) || setlistSongIndex < 0) {
								setlistSongIndex = InsertYears(db, id, signature);
							} else {
								bool canBreak = false;
								if (!songIdToSetlistMap.TryGetValue(setlistSongIndex, out canBreak)) {
									db.Delete(j.a(58126), j.a(40808), ids);
								}
							}
						}

						// rank selects one of the six groupColumns entries; any value outside 0 to
						// 5 gives an empty string and no composer row.
						var repeatsValue = (rank >= 0 && rank < groupColumns.Length) ? groupColumns[rank] : "";

						if (repeatsValue.Length > 0) {
							int repeatsIndex = -1;
							if (contentMap.TryGetValue(repeatsValue, out repeatsIndex)) {
								if (repeatsIndex >= 0) {
									InsertComposers(db, id, repeatsIndex);
								}
							}
						}
					} while (c.MoveToNext());
				}
			}
		}

		/// <summary>
		/// Copies each row into a new table ordered by one column, giving every song a running
		/// counter. The counter is read from idsToStaff, stored in the row, and then stored back
		/// plus one, so consecutive rows of the same song get consecutive values. Two statements
		/// follow once the cursor is closed.
		/// </summary>
		private static void MoveSongDataToNewTables(SQLiteDatabase db) {
			using (var c = db.Query(j.a(39773), null, null, null, null, null, j.a(39798))) {
				var idsToStaff = new SparseIntArray();
				ContentValues cv = new ContentValues();
				if (c.MoveToFirst()) {
					do {
						try {
							cv.Clear();
							var songId = c.GetInt(1);
							cv.Put(j.a(38346), songId);
							cv.Put(j.a(37059), c.GetInt(2));
							// Example: if Get yields 0 for a song not seen yet, that song's three
							// rows get 0, 1 and 2.
							var currentStaffIndex = idsToStaff.Get(songId);
							cv.Put(j.a(37117), currentStaffIndex);
							idsToStaff.Put(songId, currentStaffIndex + 1);
							db.Insert(j.a(37106), null, cv);
						} catch (Exception) {
						}
					} while (c.MoveToNext());
				}
			}

			db.ExecSQL(j.a(37099));

			db.ExecSQL(j.a(37130));
		}

		/// <summary>
		/// Six statements in order; the fourth has DEFAULT_RADIUS_SIZE placed between two fixed
		/// parts.
		/// </summary>
		private static void AddStampsInMemory(SQLiteDatabase db) {
			db.ExecSQL(j.a(37578));
			db.ExecSQL(j.a(37835));
			db.ExecSQL(j.a(36044));
			db.ExecSQL(j.a(36091) + DEFAULT_RADIUS_SIZE + j.a(36291));
			db.ExecSQL(j.a(36289));
			db.ExecSQL(j.a(36596));
		}

		/// <summary>
		/// Runs all the version-22 work in one transaction: four statements, four helpers and a
		/// final set of statements. Any exception ends the transaction without the success mark, so
		/// all of it is rolled back and false is returned. Otherwise it commits and returns true.
		/// </summary>
		private static bool UpgradeTo22(SQLiteDatabase db, DatabaseManager manager, int oldVersion) {
			db.BeginTransaction();
			try {
				db.ExecSQL(j.a(36508));
				db.ExecSQL(j.a(36484));
				db.ExecSQL(j.a(36530));
				db.ExecSQL(j.a(36699));

				MoveSongLinksLibraryPositions(db);
				SetSortValues(db);
				MoveSongDataToNewTables(db);
				AddStampsInMemory(db);

				db.ExecSQL(j.a(36677));
				db.ExecSQL(j.a(36617));

				db.ExecSQL(j.a(36813));
				db.ExecSQL(j.a(36751));

				db.ExecSQL(j.a(34899));
				db.ExecSQL(j.a(34839));

				db.ExecSQL(j.a(35031));
				db.ExecSQL(j.a(34966));

				db.ExecSQL(j.a(35157));
				db.ExecSQL(j.a(35091));

				db.ExecSQL(j.a(35286));
				db.ExecSQL(j.a(35268));
				db.ExecSQL(j.a(35314));
				db.SetTransactionSuccessful();
			} catch (Exception) {
				db.EndTransaction();
				return false;
			}
			db.EndTransaction();
			return true;
		}
		#endregion -------------------------------------------------------------------------------

		/// <summary>
		/// Holds the three values AddDefaultStamps reads from each old row and needs again when it
		/// inserts the replacement rows.
		/// </summary>
		private class StampRow {
			public int ParentId {
				get; set;
			}
			public int StampIndex {
				get; set;
			}
			public int Scale {
				get; set;
			}
		}
	}
}
