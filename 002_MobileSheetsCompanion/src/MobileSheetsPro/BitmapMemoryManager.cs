using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MobileSheetsPro;

public class BitmapMemoryManager
{
    /// <summary>
    /// The count records how many places use the data. The last time it was touched decides the
    /// eviction order.
    /// </summary>
    public abstract class RefObject
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int mRefCount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long mUpdateTime;

        public abstract void FreeData();
            
        public int RefCount
        {
            get => mRefCount;
            set => mRefCount = value;
        }

        public long UpdateTime
        {
            get => mUpdateTime;
            set => mUpdateTime = value;
        }

        /// <summary>
        /// Decrement the reference count. 
        /// </summary>
        /// <returns>True if the count has hit 0.</returns>
        public bool Decrement()
        {
            // At zero the count stays at zero and true is still returned, so a repeated free is
            // treated as "no longer used". The time is refreshed either way.
            if (RefCount == 0)
            {
                UpdateTime = TimeUtils.CurrentTime;
                return true;
            }

            RefCount--;
            if (RefCount == 0)
            {
                UpdateTime = TimeUtils.CurrentTime;
            }
            return RefCount == 0;
        }

        /// <summary>
        /// Increment the reference count. 
        /// </summary>
        public void Increment()
        {
            RefCount++;
            UpdateTime = TimeUtils.CurrentTime;
        }
    }

    public class BitmapDataRef : RefObject
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BitmapData mData;

        public BitmapData Data
        {
            get => mData;
            set => mData = value;
        }

        /// <summary>
        /// Nulling Data makes a second call do nothing.
        /// </summary>
        public override void FreeData()
        {
            Data?.Free();
            Data = null;
        }
    }

    public const int MAXIMUM_BITMAPS = 14;
    private readonly List<BitmapDataRef> mBitmaps;

    public BitmapMemoryManager()
    {
        mBitmaps = new List<BitmapDataRef>();
    }

    /// <summary>
    /// Evicts the entry with the smallest UpdateTime, whatever its RefCount, and returns it. The
    /// strict comparison keeps the first of equal times, and an empty list returns null.
    /// </summary>
    private T? DestroyOneImage<T>(List<T> bitmaps) where T : RefObject
    {
        long nextTime = long.MaxValue;
        var index = -1;
        for (var i = 0; i < bitmaps.Count; i++)
        {
            var bitmap = bitmaps[i];
            if (bitmap.UpdateTime < nextTime)
            {
                index = i;
                nextTime = bitmap.UpdateTime;
            }
        }

        if (index >= 0)
        {
            var bitmap = bitmaps[index];
            bitmap.FreeData();
            bitmaps.RemoveAt(index);
            return bitmap;
        }

        return null;
    }
        
    /// <summary>
    /// Create bitmap data around the given pixels.
    /// If we give this data, it's ref count will be 1 from the start. 
    /// </summary>
    /// <param name="pixels">The pixels to create the data around.</param>
    /// <param name="width">The width of the data.</param>
    /// <param name="height">The height of the data.</param>
    /// <returns>The BitmapData</returns>
    public BitmapData AddBitmapData(byte[] pixels, int width, int height)
    {
        lock (this)
        {
            // Evicting before adding keeps the pool at no more than MAXIMUM_BITMAPS. For example,
            // 14 entries become 13 and then 14 again.
            if (mBitmaps.Count >= MAXIMUM_BITMAPS)
            {
                DestroyOneImage(mBitmaps);
            }
                
            var data = new BitmapData(pixels, width, height, pixels.Length);

            var refData = new BitmapDataRef();
            refData.Data = data;
            // The count starts at 1 and the time stamp makes this the newest entry, so it is
            // evicted last.
            refData.Increment(); // Start this 1 up. 
            mBitmaps.Add(refData);

            return data;
        }
    }
        
    /// <summary>
    /// Get a new bitmap with the output size. Its ref count will be 1 from the start.
    /// </summary>
    /// <param name="numBytes">Nmber of required bytes</param>
    /// <param name="width">Width of the data</param>
    /// <param name="height">Height of the data.</param>
    /// <returns>The data.</returns>
    public BitmapData GetBitmapData(int numBytes, int width, int height)
    {
        lock (this)
        {
            if (mBitmaps.Count >= MAXIMUM_BITMAPS)
            {
                DestroyOneImage(mBitmaps);
            }

            var data = new BitmapData(width, height, numBytes);

            var refData = new BitmapDataRef();
            refData.Data = data;
            refData.Increment(); // Start this 1 up. 
            mBitmaps.Add(refData);

            return data;
        }
    }

    private void FreeBitmapDataInternal(BitmapDataRef? ref_, bool forceClear)
    {
        // Decrement runs even when forceClear is set. A positive count returns early unless
        // forceClear is set.
        if (ref_ == null || (!ref_.Decrement() && !forceClear))
        {
            return;
        }

        // A forced clear can arrive with the count still above zero.
        ref_.RefCount = 0; // Just in case.
            
        ref_.Data.Free();
        ref_.Data = null;
            
        // This removes the same wrapper that was found, so later lookups of this data find
        // nothing.
        mBitmaps.Remove(ref_);
    }
        
    /// <summary>
    /// You CANNOT use the data after this call. 
    /// </summary>
    /// <param name="data">The bitmap data to free.</param>
    /// <param name="forceClear">If true then we will clear it, even if it's still being used.</param>
    public void FreeBitmapData(BitmapData data, bool forceClear = false)
    {
        if (data == null)
        {
            return;
        }
            
        lock (this)
        {
            BitmapDataRef? bitmapDataRef = null;
            foreach (var bitmapRef in mBitmaps)
            {
                if (bitmapRef.Data == data)
                {
                    bitmapDataRef = bitmapRef;
                    break;
                }
            }

            // Data that was never added, or was already evicted or freed, has no entry and is
            // freed directly.
            if (bitmapDataRef != null)
            {
                FreeBitmapDataInternal(bitmapDataRef, forceClear);
            }
            else
            {
                // Oh well. Free it.
                data.Free();
            }
        }
    }

    /// <summary>
    /// Increment the usage count of this bitmap. The count defaults to 1 when
    /// adding or getting it. 
    /// </summary>
    /// <param name="data">The bitmap data</param>
    public void Increment(BitmapData data)
    {
        if (data == null)
        {
            return;
        }
            
        lock (this)
        {
            // Untracked data is ignored, so an evicted buffer is not tracked again here.
            foreach (var bitmapRef in mBitmaps)
            {
                if (bitmapRef.Data == data)
                {
                    bitmapRef.Increment();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Check to see if the bitmap is available to use.
    /// </summary>
    /// <param name="data">The bitmap.</param>
    /// <returns>True if the bitmap is free, false otherwise.</returns>
    public bool IsFree(BitmapData data)
    {
        // Returns true when the data has no entry, whatever the count of a tracked one. Null
        // counts as free.
        if (data == null)
        {
            return true;
        }
            
        lock(this)
        {
            foreach(var bitmapRef in mBitmaps)
            {
                if (bitmapRef.Data == data)
                {
                    return false;
                }
            }
        }

        return true;
    }
        
    /// <summary>
    /// Free all of the bitmaps currently in use thought the memory manager. 
    /// </summary>
    public void FreeAll()
    {
        lock(this)
        {
            // Every entry gets the same time because the whole list is dropped afterwards.
            var nextTime = TimeUtils.CurrentTime;
            foreach (var data in mBitmaps)
            {
                data.RefCount = 0; // Doesn't matter at this point.
                data.FreeData();
                data.Data = null;
                data.UpdateTime = nextTime;
            }
            mBitmaps.Clear();
        }
    }

    /// <summary>
    /// Forcefully clear the bitmaps from memory.
    /// </summary>
    public void Clear()
    {
        lock (this)
        {
            // The forced full collection runs only when something was freed.
            if (mBitmaps.Count > 0)
            {
                foreach (var bitmap in mBitmaps)
                {
                    bitmap.FreeData();
                }
                mBitmaps.Clear();
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }
        }
    }
}
