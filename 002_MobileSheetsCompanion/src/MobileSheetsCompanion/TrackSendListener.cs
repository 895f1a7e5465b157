/*
 * Callback contract that receives a list of track path strings.
 */
using System.Collections.Generic;

namespace MobileSheetsCompanion;

public interface TrackSendListener {
    void OnTrackPaths(List<string> paths);
}
