/*
 * Converts ABC music files into SVG page files by running a JavaScript rendering script, and
 * caches the results. LoadFile copies the source into a fresh cache subfolder and returns a cached
 * AbcFile when the key, size and margin match and its first page still exists. Otherwise it
 * rewrites the copy with margin, page-width, optional page-height and scale directives, evaluates
 * the script in a JSRuntime, and splits the script's log output into numbered SVG files. Each
 * result is kept in two maps, by id and by cache key, and the Clear methods empty these while
 * deleting the page files. The shared instance is created on first access to Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Avalonia.Platform;
using SkiaSharp;

namespace MobileSheetsPro;

public class AbcScripter{
	public static AbcScripter Instance
	{
		get 
        {
			// The instance is created on first use; InitializeSingleton repeats the null check, so
			// calling it after creation keeps the existing instance.
			if (_singleton == null) {
			    InitializeSingleton();
			}
			return _singleton;
		}
	}

	public static void InitializeSingleton() {
		if (_singleton == null) {
			_singleton = new AbcScripter();
		}
	}
		
	// INSTANCE //

	private static int _id = 0;

	/// <summary>
	/// Holds results by their numeric Id; ClearMaps walks this map to find the output files to
	/// delete.
	/// </summary>
	private SparseArray<AbcReader.AbcFile> mIdMap = new SparseArray<AbcReader.AbcFile>();
	/// <summary>
	/// Holds results by cache key (source path plus render settings); LoadFile checks it before
	/// rendering.
	/// </summary>
	private Dictionary<string, AbcReader.AbcFile> mMap = new Dictionary<string, AbcReader.AbcFile>();

	private static AbcScripter _singleton = null;

	/// <summary>
	/// The flag is static, so the resource copy runs at most once per process. It is cleared after
	/// the first attempt, whether or not every file copied.
	/// </summary>
	private static bool CanCopyResources = true;

	// SCRIPTING //

	public bool HasMapping
	{
		get
		{
			return mMap.Count > 0;
		}
	}
        
	public void ClearMaps() {
        // Each output file is deleted on its own, so one failed delete does not stop the rest;
        // both maps are emptied afterwards.
        foreach(AbcReader.AbcFile file in mIdMap.Values) {
			foreach(string path in file.OutputFiles) {
				try {
                    System.IO.File.Delete(path);
                } catch(Exception e) {
                }
            }
        }
        mIdMap.Clear();
        mMap.Clear();
    }

	public void ClearFile(AbcReader.AbcFile file) {
        // A null file is ignored. Removal from the maps uses the file's own Id and MapName, which
        // LoadFile sets to the keys it stored the file under.
        if (file != null) {
            foreach(string path in file.OutputFiles) {
                try {
                    System.IO.File.Delete(path);
                } catch(Exception e) {
                }
            }
            mIdMap.Remove(file.Id);
            mMap.Remove(file.MapName);
        }
	}

    public void ClearFile(SongFile file) {
        // One matching entry is removed per pass, and the scan then starts over; the loop ends
        // when a full pass finds no key whose file name begins with the song's name, so every
        // rendering of that source at any size is dropped.
        while (true) {
            AbcReader.AbcFile abcFile = null;
            foreach(var entry in mMap) {
                if (CommonUtils.GetFileName(entry.Key).StartsWith(file.Name)) {
                    abcFile = entry.Value;
                    break;
                }
            }
            if (abcFile != null) {
                ClearFile(abcFile);
            }else{
                //found no more files
                return;
            }
        }
	}

    private void CopyResourcesIfNeeded(string svgDir) {
        if (!CanCopyResources) {
            return;
        }
        var resourceFiles = new[] {
            "ABCJS_License.txt",
            "abcjs_basic-6.2.4.js",
            "abcjs_basic-7.1.0.js",
            "icpopscript.js",
            "MscoreScript.run",
            "Muse-PaintScript.run",
            "OpusArtis-WebScript.run",
            "OpusArtisNewLines-WebScript.run",
            "OpusArtis-Web_& col notesScript.run",
            "opensheetmusicdisplay.min.js",
            "score-panelScript.run",
            "save-wave-7.js",
            "save-wave-6.js",
            "sf_core.js",
            "sheet-file-7.js",
            "sheet-file-6.js",
            "sonicxml.js",
            "Sonicxml_-_Basic_(Wizard_simple)_Script.run",
            "Symphony_J.11.0-prod_-_form_recomm_white_space_ok_(missing_nms)_Script.run",
            "w6.m01.441-verovio-toolkit_-_basic_for_web.js",
            "Wso-Score_Faithful_to_Abc_Output_-_No_little_cheats_Script.run",
            "x1.m01.d03-2501170-verovio-toolkit-wasm.js",
            "xsv_-_Full_testing_Script.run"
        };

        // Each listed asset is read from the app's resource URI under abc/ and written to res/abc
        // in the app directory, replacing any file already there. A file that fails to load or
        // write is skipped silently.
        string resDir = StorageConfig.AppDir + "/res/abc";
        Directory.CreateDirectory(resDir);

        foreach (var fileName in resourceFiles) {
            string dstPath = resDir + "/" + fileName;
            
            {
                // ResUri already ends with '/'.
                var assetUri = StorageConfig.ResUri + "abc/" + fileName;
                try {
                    var uri = new Uri(assetUri);
                    using var stream = AssetLoader.Open(uri);
                    var bytes = new byte[stream.Length];
                    stream.ReadExactly(bytes, 0, bytes.Length);

                    // Write to file
                    new File(dstPath).Delete();
                    using var outputStream = new FileOutputStream(dstPath);
                    outputStream.Write(bytes, 0, bytes.Length);
                    
                }
                catch (Exception e) {
                }
                
            }
        }

        CanCopyResources = false;
    }

	public AbcReader.AbcFile GetFile(string path)
	{
		return mMap.Get(path);
	}

	public AbcReader.AbcFile LoadFile(string cacheDir, string path, string name, int width, int height, int margin, double scale, bool usePageSizeMode)
	{
        // This is always true, so the working copy made below is deleted in the finally block once
        // rendering finishes or fails.
        bool isTemp = true;
        // The path argument is the source file. From here on, path names the working copy inside a
        // new GUID-named folder under cacheDir, so repeated loads of the same name do not collide.
        string abcContent = path;

		path = cacheDir + "/" + Guid.NewGuid() + "/" + name;
		// Cache key is source path plus width, height, margin, scale and page-size mode run
		// together as text.
		string mapName = abcContent + width + height + margin + scale + usePageSizeMode;
		
        try {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A failed copy is ignored here; reading the copy below then throws, and the method
            // returns null.
            System.IO.File.Copy(abcContent, path);
        }catch(Exception e){
        }

        // A cache hit needs matching width, height and margin and an existing first page file. It
        // returns before the try block, so _id is not advanced for it.
        AbcReader.AbcFile abcFile = GetFile(mapName);
        if (abcFile != null && abcFile.Width == width && abcFile.Height == height &&
            abcFile.Margin == margin)
        {
            if (System.IO.File.Exists(abcFile.OutputFiles[0])) {
                return abcFile;
            }
        }
		
		try
		{
			//Process abc
			string abc = System.IO.File.ReadAllText(path);

            abc = abc.Replace("%%textfont", "textfont");

			// Line endings are normalised first, so a CRLF pair gives one line break while a lone
			// CR still splits.
			String[] lines = abc.Replace("\r\n", "\n").Split(new Char[] {'\n', '\r'});
			try {
                // The whole text is already held in lines, so the working copy can be rewritten in
                // place with the directives added.
                using (var ostream = new FileOutputStream(path))
                {
                    using (StreamWriter wr = new StreamWriter(ostream, Encoding.UTF8))
                    {
                        // Pixel sizes become inches at 96 per inch, formatted with the invariant
                        // culture so the decimal separator is a dot; a margin of 48 gives "0.5in".
                        double margin2 = margin / 96.0;
                        String margininch = margin2.ToString(CultureInfo.InvariantCulture);
                        wr.Write("%%leftmargin " + margininch + "in\n");
                        wr.Write("%%rightmargin " + margininch + "in\n");

                        if (usePageSizeMode) {
                            double height2 = height / 96.0;
                            String heightinch = height2.ToString(CultureInfo.InvariantCulture);
                            wr.Write("%%pageheight " + heightinch + "in\n");
                        }

                        Boolean isFirst = true; //Ignore file abc headers

                        bool firstScaleSet = false; //set first scale flag

                        foreach(string line in lines)
                        {
                            string myline = line;

                            //Check / interfere with abcscale
                            if (myline.StartsWith("%%abcwizard_scale")) {
                                // A positive number after the directive is multiplied by scale, so
                                // "%%abcwizard_scale 0.8" with scale 2 becomes "%%abcwizard_scale
                                // 1.6". An unparsable value (-1 by default) or a non-positive one
                                // leaves the line unchanged.
                                double abcwizardscale = CommonUtils.SafeParseFloat(myline.Substring("%%abcwizard_scale".Length), -1);
                                if (abcwizardscale > 0) {
                                    abcwizardscale *= scale;
                                    myline = "%%abcwizard_scale "+abcwizardscale.ToString(CultureInfo.InvariantCulture);
                                }
                            }

                            // The first line and every X: line are followed by page width and top
                            // and bottom margins, so each tune starts with the same layout.
                            if (isFirst || myline.StartsWith("X:")) {
                                //Add score
                                wr.Write("\n" + myline);
                                isFirst = false;

                                //Width of page
                                double width2 = width / 96.0;
                                String widthinch = width2.ToString(CultureInfo.InvariantCulture);
                                wr.Write("\n%%pagewidth " + widthinch + "in\n");

                                //Margins
                                wr.Write("%%topmargin " + margininch + "in\n");
                                wr.Write("%%botmargin " + margininch + "in\n");

                                //Set initial scale
                                if (myline.StartsWith("%%abcwizard_scale")) {
                                    firstScaleSet = true;
                                } else if (firstScaleSet) {
                                    firstScaleSet = false;
                                } else {
                                    //set the system scale if not already set
                                    wr.Write("\n%%scale " + scale.ToString(CultureInfo.InvariantCulture));
                                }
                            }else{
                                wr.Write("\n" + myline);
                            }
                        }
                    }
                }

                //Store outputs
                string abcOut = _id + "_" + name.Replace(".abc", ".svg");

                //Copy resources to storage if they dont already exist
                string resDir = StorageConfig.AppDir + "/res";
                CopyResourcesIfNeeded(resDir);
                
                //Script content
                string cScript = System.IO.File.ReadAllText(StorageConfig.AppDir + "/res/abc/icpopscript.js", Encoding.UTF8);
                String pathToRes = resDir + "/";
                // Each / in the working-copy path becomes a single backslash, because the doubled
                // backslashes from the first Replace collapse in the second; "/c/g/song.abc"
                // becomes "\c\g\song.abc".
                cScript = cScript
                    .Replace("{input_file}", path.Replace("/", "\\\\").Replace("\\\\", "\\"))
                    .Replace("{res_url}", pathToRes.Replace("/", "\\"));
                // This is the base name for the page files: page 0 is cacheDir/3_song.svg, and
                // later pages add the counter, as in 3_song1.svg and 3_song2.svg.
                string abcName = _id + "_" + name.Replace(".abc", "");
                int counter = 0;

                string setScore = "";
                string setScoreLyrics = "";
                using (JSRuntime runtime = new JSRuntime())
                {
                    using (JSContext context = new JSContext(runtime))
                    {
                        // The script's output is read from this per-id log file after Evaluate
                        // returns, parsed line by line below, and then deleted.
                        string logOutput = cacheDir + "/" + abcName + ".log";
                        context.SetLogPathA(logOutput);
                        context.Evaluate(cScript, abcOut+".js");

                        // oResult1 collects the page being built, oResult2 the first SVG block of
                        // the log, oTitle the lines from the doctype to the closing h1, and oStyle
                        // the lines of the style block inside that header.
                        StringBuilder oResult1 = new StringBuilder();
                        StringBuilder oTitle = new StringBuilder();
                        StringBuilder oResult2 = new StringBuilder();
                        StringBuilder oStyle = new StringBuilder();

                        if (System.IO.File.Exists(logOutput))
                        {
                            string[] logLines = System.IO.File.ReadAllLines(logOutput, Encoding.UTF8);

                            bool isOptionalScale = false;
                            bool isVerse = false;
                            bool isCounting = false;
                            bool isFirstSvg = true;
                            bool isIgnore = false;
                            bool isFont = false;

                            foreach(string logline in logLines)
                            {
                                try
                                {
                                    // Once a page has been written and the next one is still
                                    // empty, a </html> line ends parsing; any other line first
                                    // seeds the new page with the saved first SVG block.
                                    if (isVerse && oResult1.Length == 0) {
                                        if (logline.Equals("</html>"))
                                        {
                                            //Done with file
                                            break;
                                        }

                                        oResult1.Append(oResult2);
                                    }

                                    // A doctype line opens header capture, which ends at a line
                                    // ending in </h1>. Inside it, style-block lines go only to
                                    // oStyle, while other lines go to oTitle and also to the page.
                                    if (!isCounting && !isOptionalScale && (logline.StartsWith("<!DOCTYPE html>") || logline.StartsWith("<!doctype html>")))
                                    {
                                        oTitle.Append(logline);
                                        isOptionalScale = true;
                                    }else if (isOptionalScale && (logline.EndsWith("</h1>") || logline.EndsWith("</H1>"))){
                                        oTitle.Append("\n").Append(logline);
                                        isOptionalScale = false;
                                    }else if (isOptionalScale) {
                                        if (!isFont && logline.StartsWith("<style type=\"text/css\">")) {
                                            isFont = true;
                                        }else if (isFont) {
                                            oStyle.Append(logline).Append("\n");
                                            if (logline.EndsWith("</style>")) {
                                                isFont = false;
                                                continue;
                                            }
                                        }else{
                                            oTitle.Append("\n").Append(logline);
                                        }
                                    }
                
                                    // The first <svg version="1.1" line, and every line up to the
                                    // next line ending in </svg>, are copied into oResult2. That
                                    // closing line is not kept; in both oResult2 and the page it
                                    // is replaced by a bare svg tag sized from its width and
                                    // height attributes.
                                    if (isFirstSvg && logline.StartsWith("<svg version=\"1.1\"")) {
                                        oResult2.Append(logline).Append('\n');
                                        isFirstSvg = false;
                                        isIgnore = true;
                                    }else if (isIgnore) {
                                        if (logline.EndsWith("</svg>")) {
                                            isIgnore = false;
                                            // Width and height fall back to the requested size
                                            // when the attribute is missing or not a positive
                                            // integer, so width="740" gives 740. In page-size mode
                                            // the height is capped at the page height.
                                            int w = width;
                                            int attIndex = logline.IndexOf("width=\"");
                                            if (attIndex >= 0) {
                                                int widthEndIndex = logline.IndexOf("\"", attIndex + 7);
                                                string widthSubstring = CommonUtils.SubstringEx(logline, attIndex + 7, widthEndIndex);
                                                int width2 = CommonUtils.SafeParseInt(widthSubstring, -1);
                                                if (width2 > 0) {
                                                    w = width2;
                                                }
                                            }
                                            int h = height;
                                            attIndex = logline.IndexOf("height=\"");
                                            if (attIndex >= 0) {
                                                int heightEndIndex = logline.IndexOf("\"", attIndex + 8);
                                                string widthSubstring = CommonUtils.SubstringEx(logline, attIndex + 8, heightEndIndex);
                                                int height2 = CommonUtils.SafeParseInt(widthSubstring, -1);
                                                if (height2 > 0) {
                                                    h = height2;
                                                }
                                            }
                                            if (h > height && usePageSizeMode) {
                                                h = height;
                                            }

                                            oResult2.Append("<svg width=\"").Append(w).Append("\" height=\"").Append(h).Append("\">");
                                            if (oResult1.Length > 0) {
                                                oResult1.Append("\n");
                                            }
                                            oResult1.Append("<svg width=\"").Append(w).Append("\" height=\"").Append(h).Append("\">");
                                            continue;
                                        } else {
                                            oResult2.Append(logline).Append('\n');
                                        }
                                    }

                                    // A line that is exactly </svg>, outside header capture and
                                    // counting, ends a page. The page text plus a closing tag goes
                                    // to the next numbered file, and the next page starts empty.
                                    if (!isCounting && !isOptionalScale && logline.Equals("</svg>"))
                                    {
                                        //End of a document count
                                        oResult1.Append("\n</svg>");
                                        string f = counter > 0 ? cacheDir + "/" + abcName + counter + ".svg" : cacheDir + "/" + abcName + ".svg";
                                        System.IO.File.WriteAllText(f, oResult1.ToString(), Encoding.UTF8);
                                        counter++;
                                        isVerse = true;
                                        oResult1.Clear();
                                        continue;
                                    }

                                    // After a page is written, the next <svg version="1.1" line
                                    // starts a counted block in which a bare </svg> does not end
                                    // the page. The line that ends the block is followed by the
                                    // saved title block.
                                    if (isVerse && !isCounting && !isOptionalScale && logline.StartsWith("<svg version=\"1.1\""))
                                    {
                                        isCounting = true;
                                    }else if (isCounting && isVerse && logline.EndsWith("</svg>"))
                                    {
                                        isCounting = false;
                                        oResult1.Append("\n").Append(logline).Append("\n");
                                        oResult1.Append(oTitle);
                                        isVerse = false;
                                    }
                                    
                                    // Lines inside the style block are never added to the page.
                                    if (!isFont) {
                                        if (oResult1.Length > 0)
                                        {
                                            oResult1.Append("\n");
                                        }
                                        oResult1.Append(logline);
                                    }
                                }
                                catch(Exception ignore)
                                {
                                    // An exception on any line stops parsing but keeps what has
                                    // been built; the remainder is still written below.
                                    break;
                                }
                            }
                            try
                            {
                                System.IO.File.Delete(logOutput);
                            }catch(Exception e){}
                        }

                        if (oTitle.Length > 0) {
                            string tmp = oStyle.ToString();
                            string title = oTitle.ToString();

                            // The title font name is read from the text of the title div in the
                            // title block and trimmed.
                            int hIndex = title.IndexOf("<div id=\"icpopSongTitle\"");
                            if (hIndex >= 0) {
                                int hStart = title.IndexOf(">", hIndex) + 1;
                                int hClose = title.IndexOf("</div>", hStart);
                                setScore = CommonUtils.SubstringEx(title, hStart, hClose).Trim();
                            }

                            // The captured text starts just past the base64 prefix; the embedded
                            // font is written to score-lyrics.ttf only when that file is missing,
                            // so a font already in the cache is kept.
                            string fontPrefix = "src: url(data:font/truetype;charset=utf-8;base64,";
                            hIndex = tmp.IndexOf(fontPrefix);
                            if (hIndex >= 0) {
                                int hClose = tmp.IndexOf(");", hIndex + fontPrefix.Length);
                                string src = CommonUtils.SubstringEx(tmp, hIndex + fontPrefix.Length, hClose);
                                
                                // Convert base64 to ttf
                                byte[] bytes = Convert.FromBase64String(src);
                                setScoreLyrics = cacheDir + "/score-lyrics.ttf";
                                if (!System.IO.File.Exists(cacheDir + "/score-lyrics.ttf")){
                                    System.IO.File.WriteAllBytes(setScoreLyrics, bytes);
                                }
                            }
                        }

                        //Print any remainder
                        if (oResult1.Length > 0) {
                            // Text left after the last full page becomes one more page file with
                            // the next counter.
                            string outputF = counter > 0 ? cacheDir + "/" + abcName + counter + ".svg" : cacheDir + "/" + abcName + ".svg";
                            System.IO.File.WriteAllText(outputF, oResult1.ToString(), Encoding.UTF8);
                            counter++;
                        }
                    } // context block
                } // runtime block

                //compile counted results
                if (counter > 0) {
                    // The page paths are rebuilt from counter using the same naming, so counter 3
                    // gives 3_song.svg, 3_song1.svg and 3_song2.svg. If no page was written,
                    // nothing is cached and null is returned.
                    string[] results = new string[counter];
                    results[0] = cacheDir + "/" + abcName + ".svg";
                    for (int i = 1; i < counter; i++) { //dont count the first one since it doesn't have an index extension
                        results[i] = cacheDir + "/" + abcName + i + ".svg";
                    }
                    abcFile = new AbcReader.AbcFile();
                    // The font is registered only when both the title font name and the font file
                    // were found, with that name as the key.
                    if (setScoreLyrics.Length > 0 && setScore.Length > 0) {
                        SKTypeface typeface = SKTypeface.FromFile(setScoreLyrics);
                        if (typeface != null) {
                            abcFile.FontMap[setScore] = typeface;
                            //patch for condensed font
                            if (setScore.Equals("Score Lyrics")) {
                                abcFile.FontMap["Score Lyrics Condensed"] = typeface;
                            }
                        }
                    }
                    abcFile.Width = width;
                    abcFile.Height = height;
                    abcFile.Margin = margin;
                    abcFile.MapName = mapName;

                    abcFile.NumPages = results.Length;
                    abcFile.OutputFiles = results;
                    abcFile.Id = _id;

                    // The same result is stored in both maps, so ClearMaps and both ClearFile
                    // overloads can find it.
                    mIdMap.Append(abcFile.Id, abcFile);
                    mMap.Put(mapName, abcFile);

                    return abcFile;
                }
			}catch(Exception ie) {
			}
		}catch(Exception e){
		}finally{
            // This runs for every load that reached rendering, whether it succeeded or failed, and
            // after the return value above is taken. The stored Id is therefore the value before
            // this increment, and the next load gets new file names.
            _id++;
            if (isTemp) {
                // Only the rewritten working copy is deleted; the SVG page files stay in cacheDir
                // to serve later cache hits.
                new File(path).Delete();
            }
        }
		return null;
	}

}
