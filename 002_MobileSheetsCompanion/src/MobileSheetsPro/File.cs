/*
 * Wraps a filesystem path and reports its name, existence, hidden flag, size and age since last
 * write, and can delete it. The constructor classifies the path once as a tablet path, and Length
 * and LastModified then return 0 for such paths without touching the disk. Length, LastModified
 * and FileInfo share one lazily created FileInfo, while IsHidden builds a fresh one on each read.
 */
#nullable enable
using System;
using System.IO;

namespace MobileSheetsPro
{
    public class File
    {
        private static bool IS_WINDOWS = OperatingSystem.IsWindows();
        private string m_path;
        /// <summary>
        /// Created on first use by Length, LastModified or FileInfo and then reused; a FileInfo
        /// caches file data on its first read, so later calls can report an old size or time.
        /// </summary>
        private FileInfo? m_fileInfo;
        private bool m_isTabletPath = false;

        public File(string path)
        {
            m_path = path;
            // True in three cases: Android tablet mode on Windows with a path starting with
            // TabletConfig.PathDelimiter, or not tablet mode with a path under
            // StorageConfig.StorageDir, or not Windows with a path under StorageConfig.StorageDir.
            m_isTabletPath = (TabletConfig.IsAndroidTablet && IS_WINDOWS && path.StartsWith(TabletConfig.PathDelimiter)) || (TabletConfig.IsAndroidTablet == false && path.StartsWith(StorageConfig.StorageDir)) || (IS_WINDOWS == false && path.StartsWith(StorageConfig.StorageDir));
        }

        public string Path
        {
            get
            {
                return m_path;
            }
        }

        public string Name
        {
            get
            {
                return CommonUtils.GetFileName(m_path);
            }
        }
        public bool Exists
        {
            get
            {
                return System.IO.File.Exists(m_path);
            }
        }

        public bool IsHidden
        {
            get
            {
                FileInfo fileInfo = new FileInfo(m_path);
                return (fileInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
            }
        }

        /// <summary>
        /// Returns false only when System.IO.File.Delete throws; deleting a path that does not
        /// exist raises no error there, so it still returns true.
        /// </summary>
        public bool Delete()
        {
            try
            {
                System.IO.File.Delete(m_path);
                return true;
            } catch (Exception)
            {
                return false;
            }
        }

        public long LastModified
        {
            get
            {
                if (m_isTabletPath)
                    return 0;
                try
                {
                    if (m_fileInfo == null)
                    {
                        m_fileInfo = new FileInfo(m_path);
                    }
                    // Gives the age since the last write in milliseconds, not a timestamp: a file
                    // last written 2.5 seconds ago yields 2500.
                    return (long)(DateTime.Now.ToUniversalTime() - m_fileInfo.LastWriteTime.ToUniversalTime()).TotalMilliseconds;
                } catch (Exception)
                {
                }
                return 0;
            }
        }

        public long Length
        {
            get
            {
                if (m_isTabletPath)
                    return 0;
                try
                {
                    if (m_fileInfo == null)
                    {
                        m_fileInfo = new FileInfo(m_path);
                    }

                    if (m_fileInfo != null)
                    {
                        // A missing file makes this throw, and the catch turns that into a length
                        // of 0.
                        return m_fileInfo.Length;
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }

        public FileInfo FileInfo
        {
            get
            {
                if (m_fileInfo == null)
                {
                    m_fileInfo = new FileInfo(m_path);
                }
                return m_fileInfo;
            }
        }


        public bool IsTabletPath
        {
            get
            {
                return m_isTabletPath;
            }
        }
    }
}
