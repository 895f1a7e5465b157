/*
 * Renders thumbnails of PDF pages in the background, in an order that can be edited, and hands
 * each bitmap to a callback. RenderPage queues a ThumbnailTask wrapping a ThumbnailAsyncTask, and
 * NotifyTaskAvailable wakes a long-running ThumbnailRenderThread that pops tasks first-in
 * first-out and runs them one at a time. Each async task maps its display page to a PDF page
 * through the CustomPageOrder copy, renders it with PdfLibrary and reports it through
 * onThumbnailRendered. lockObject guards the queue, the order and the document id. Queued tasks
 * are only processed after StartRendering has created a thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Avalonia.Media.Imaging;
using Avalonia;
using Avalonia.Platform;
using System.Threading.Tasks;
using MobileSheetsPro;
using Avalonia.Media;
using SkiaSharp;
using System.Runtime.InteropServices;
using Debug = System.Diagnostics.Debug;

namespace MobileSheetsCompanion.PageOrder
{
    /**
     * a copy of JPdfBook.ThumbnailRenderer, rendering thumbnails while
     * editing the page order
     */
    public class ThumbnailRenderer
    {
        /// <summary>
        /// Bounding box in device-independent units that a page is fitted into before RenderPdfPage
        /// multiplies by density; public and mutable, so changes affect later renders.
        /// </summary>
        public static int THUMBNAIL_WIDTH = 180;
        public static int THUMBNAIL_HEIGHT = 240;

        /// <summary>
        /// the PDF page to be rendered and its arguments.
        /// </summary>
        public class ThumbnailAsyncTask : RenderAsyncTask<Object, Object, WriteableBitmap>
        {
            /// <summary>
            /// Held weakly so a queued task does not keep the renderer alive; once the renderer is
            /// collected, the task renders nothing and skips the callback.
            /// </summary>
            private WeakReference<ThumbnailRenderer> thumbnails;

            /// <summary>
            /// Written by DoInBackground and read again in OnPostExecute, so the callback reports
            /// the PDF page that was actually rendered.
            /// </summary>
            private int pdfPage;
            private int page;
            private int docId;

            public ThumbnailAsyncTask(ThumbnailRenderer renderer, int page, int id)
            {
                thumbnails = new WeakReference<ThumbnailRenderer>(renderer);
                this.page = page;
                this.docId = id;
            }

            protected override Task<WriteableBitmap> DoInBackground(params Object[] ps)
            {
                // A collected renderer yields a null result, which OnPostExecute treats like a
                // failed render.
                if (!thumbnails.TryGetTarget(out ThumbnailRenderer thumbs))
                {
                    // whoops
                    return Task.FromResult<WriteableBitmap>(null);
                }

                // The page lookup takes the lock because AddPage, RemovePage and UpdatePageOrder
                // change the order from other threads; the render itself runs outside the lock so
                // queueing is not blocked.
                lock (thumbs.lockObject)
                {
                    try
                    {
                        pdfPage = thumbs.GetPdfPage(page);
                    }
                    catch (Exception e)
                    {
                        // Any lookup failure, such as an index outside the order, ends in a null
                        // bitmap instead of an exception.
                        return Task.FromResult<WriteableBitmap>(null);
                    }
                }

                try
                {
                    return Task.FromResult(thumbs.RenderPdfPage(page, pdfPage));
                }
                catch (Exception e)
                {
                    return Task.FromResult<WriteableBitmap>(null);
                }
            }

            protected override Task OnPostExecute(WriteableBitmap result)
            {
                // Wakes the ThumbnailTask blocked in Render before the callback runs, so the
                // render thread can move to the next task even if no bitmap was produced.
                _task.OnRenderComplete();
                if (thumbnails.TryGetTarget(out ThumbnailRenderer thumbs))
                {
                    // Null results (lookup failure, collected renderer, render error) are dropped
                    // silently; the callback only ever sees real bitmaps.
                    if (result != null)
                    {
                        thumbs.onThumbnailRendered?.Invoke(page, pdfPage, result, docId);
                    }       
                }
                Cleanup();
                return Task.CompletedTask;
            }
        }


        /// <summary>
        /// A ThumbnailTask, run by a ThumbnailRenderThread
        /// </summary>
        public class ThumbnailTask : RenderTaskBase
        {
            /// <summary>
            /// The async render driven by this task; the constructor registers this task on it with
            /// SetTask so completion can call OnRenderComplete.
            /// </summary>
            private RenderAsyncTask<Object, Object, WriteableBitmap> renderTask;
            private bool canceled = false;
            /// <summary>
            /// Set by OnRenderComplete from the async side; Render checks it after each wake-up.
            /// </summary>
            private bool rendered = false;

            // Signaling our render is done
            AutoResetEvent renderEvent = new AutoResetEvent(false);

            public ThumbnailTask(RenderAsyncTask<Object, Object, WriteableBitmap> renderTask)
            {
                this.renderTask = renderTask;
                this.renderTask.SetTask(this);
            }

            public int Page { get { return 0; } }

            // render this task, waiting for the render to complete
            public bool Render()
            {
                // A task cancelled before it is popped never starts its async render.
                if (canceled)
                {
                    return false;
                }

                long startTime = TimeUtils.CurrentTime;

                if (renderTask != null)
                {
                    renderTask.Execute();
                }

                // Waits in 2.5 second slices so cancellation and the async task's status are
                // rechecked even if no signal arrives.
                while (!canceled)
                {
                    try
                    {
                        // Wait for a bit for the task to complete...
                        renderEvent.WaitOne(2500);
                    }
                    catch (Exception e)
                    {
                        canceled = true;
                        return false;
                    }

                    // If our Render has finished,no need to check task
                    if (rendered)
                    {
                        return true;
                    }

                    // Ends waiting when the async task reports FINISHED or cancelled without
                    // having called OnRenderComplete; the result is then true unless Cancel was
                    // also called.
                    if (renderTask != null &&
                        (renderTask.CurrentStatus == AsyncTask<Object, Object, WriteableBitmap>.Status.FINISHED ||
                         renderTask.IsCanceled))
                    {
                        break;
                    }
                    else if (renderTask != null && renderTask.Canceled)
                    {
                        break;
                    }
                }
                return !canceled;
            }

            // cancel the task (wait for the render to stop)
            public void Cancel()
            {
                // Only the first call signals, so repeated Cancel calls are harmless.
                if (!canceled)
                {
                    canceled = true;
                    renderEvent.Set();
                }
            }

            // cancel the async task (don't wait)
            public void CancelTask()
            {
                // Unlike Cancel, this does not set canceled; Render instead stops once the async
                // task reports itself cancelled.
                if (renderTask != null)
                {
                    renderTask.CancelRender();
                }

                // Make sure we're not hung
                renderEvent?.Set();
            }

            public void OnRenderComplete()
            {
                rendered = true;
                // Make sure we're not hung
                renderEvent?.Set();
            }

        }

        /// <summary>
        /// a Thread that processes ThumbnailTasks on a queue, and waits for new tasks to be added.
        /// It is stopped when the user leaves the view.
        /// </summary>
        public class ThumbnailRenderThread
        {
            public bool Rendering { get; set; }
            private ThumbnailRenderer queue;
            public AutoResetEvent TaskEvent { get; private set; }

            public ThumbnailRenderThread(ThumbnailRenderer queue)
            {
                this.queue = queue;
                Rendering = false;
                TaskEvent = new AutoResetEvent(false);
            }

            /// <summary>
            /// Called by Run as the thread exits; disposing TaskEvent means NotifyTaskAvailable
            /// must check it for null.
            /// </summary>
            public void Cleanup()
            {
                queue = null;
                Rendering = false;
                TaskEvent?.Dispose();
                TaskEvent = null;
            }

            public void Start()
            {
                Task.Factory.StartNew(Run, System.Threading.CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }

            /// <summary>
            /// Each pass pops one task. If the queue is empty, it waits up to 10 seconds for
            /// TaskEvent, then pops again. At most one task is rendered per pass. The loop ends
            /// once StopRendering clears Rendering, and StopRendering also sets TaskEvent so the
            /// wait ends early.
            /// </summary>
            protected void Run()
            {
                do
                {
                    try
                    {
                        ThumbnailTask task = null;
                        if (Rendering)
                        {
                            // Try to grab a task
                            task = queue.Pop(this);
                        }
                        if (task == null && Rendering)
                        {
                            // No task; wait for another
                            try
                            {
                                // The timeout lets the loop recheck Rendering even when no task is
                                // ever added.
                                TaskEvent.WaitOne(10000);
                            }
                            catch (Exception e)
                            {
                            }

                            // Re-check for rendering state
                            if (Rendering )
                            {
                                task = queue.Pop(this);
                            }
                        }

                        // Render one task... which may wait for 1 second or so
                        if (Rendering && task != null)
                        {
                            // Blocks this thread until the task finishes or is cancelled, so
                            // thumbnails render strictly one after another.
                            task.Render();
                        }
                    }
                    catch (Exception e)
                    {
                    }
                } while (Rendering);

                Cleanup();
            }

        }

        /// <summary>
        /// the document id to be rendered
        /// </summary>
        private int document;



        private List<int> rotationPerPage;

        public List<int> RotationPerPage
        {
            get { return rotationPerPage; }
            protected set { this.rotationPerPage = value; }
        }

        private CustomPageOrder order;

        public CustomPageOrder Order
        {
            get { return order; }
        }

        private List<ThumbnailTask> renderQueue = new List<ThumbnailTask>();
        private ThumbnailRenderThread thumbnailThread = null;
        private object lockObject = new object();

        private Action<int, int, WriteableBitmap, int> onThumbnailRendered;

        public ThumbnailRenderer(int doc,
            CustomPageOrder order,
            List<int> rotationPerPage,
            Action<int, int, WriteableBitmap, int> onThumbnailRendered
            )
        {
            document = doc;
            RotationPerPage = rotationPerPage;
            if (order != null)
            {
                // The order is copied, so later AddPage and RemovePage calls change only the
                // renderer's copy, not the caller's object.
                this.order = new CustomPageOrder(order);
            }

            this.onThumbnailRendered = onThumbnailRendered;
        }

        public void UpdateDoc(int doc)
        {
            lock (lockObject)
            {
                document = doc;
            }
        }

        public void AddPage(int index, int pdfPage)
        {
            lock (lockObject)
            {
                order.InsertPage(index, pdfPage, true);
            }
        }

        public void RemovePage(int index)
        {
            lock (lockObject)
            {
                order.RemovePage(index, true);
            }
        }

        public void UpdatePageOrder(CustomPageOrder order)
        {
            lock (lockObject)
            {
                // Everything happens under the lock, so no task can be popped while the order is
                // swapped. Queued tasks are discarded and a fresh thread is started, because
                // queued page numbers may refer to the old order.
                StopRendering();
                this.order = new CustomPageOrder(order);
                renderQueue.Clear();
                StartRendering();
            }
        }


        /// <summary>
        /// For a specified page, return the PDF page to render.
        /// </summary>
        /// <param name="page">the requested page</param>
        /// <returns>the PDF page to render</returns>
        protected virtual int GetPdfPage(int page)
        {
            // Translates a display position into the PDF page number stored in the custom order.
            return order.GetPage(page);
        }

        // Prepare & add a task for rendering
        public void RenderPage(int page, int id)
        {
            // The task is built outside the lock; only the queue append needs it. The notify is a
            // no-op if no thread is running, and the task waits in the queue until StartRendering.
            ThumbnailTask task = new ThumbnailTask(new ThumbnailAsyncTask(this, page, id));
            lock (lockObject)
            {
                renderQueue.Add(task);
            }
            NotifyTaskAvailable();
        }

        /// <summary>
        /// Get the document to render a page from; overridable
        /// </summary>
        /// <param name="page">the page number to render</param>
        /// <returns></returns>
        protected virtual int GetDocument(int page)
        {
            return document;
        }

        protected virtual int GetRotation(int page)
        {
            return CommonUtils.Get<int>(RotationPerPage, page);
        }

        /// <summary>
        /// Perform the rendering of this page
        /// </summary>
        /// <param name="page">the page to be rendered</param>
        /// <param name="pdfPage">the PDF page to be rendered</param>
        /// <returns>the rendered page</returns>
        /// 
        protected virtual WriteableBitmap RenderPdfPage(int page, int pdfPage)
        {
            try
            {
                int rotation = GetRotation(page);
                int doc = GetDocument(page);

                var picW = PdfLibrary.GetImageWidth(doc, pdfPage, 0);
                var picH = PdfLibrary.GetImageHeight(doc, pdfPage, 0);
                if (picW <= 0 || picH <= 0)
                {
                    return null;
                }
                // Fits the page into the thumbnail box while keeping its aspect ratio. Example: a
                // 600x800 page gives min(0.3, 0.3) = 0.3, and an 800x600 page gives min(0.225,
                // 0.4) = 0.225.
                double scale = Math.Min((double)THUMBNAIL_WIDTH / picW, (double)THUMBNAIL_HEIGHT / picH);

                // Multiplies by twice the display density for a sharper image. At density 1, the
                // 600x800 page becomes 0.6, giving a 360x480 bitmap.
                scale *= DisplayConfig.Density * 2;

                // Render full scale
                int bitmapW = (int)Math.Ceiling(picW * scale);
                int bitmapH = (int)Math.Ceiling(picH * scale);

                byte[] bytes = null;

                // The width and height are passed by ref, so the bitmap below uses whatever size
                // the library actually returns.
                bool success = PdfLibrary.RenderBitmap(doc, pdfPage, scale, scale, rotation, 0, 0, bitmapW, bitmapH, true, ref bitmapW, ref bitmapH, out bytes);

                var writeableBitmap = new WriteableBitmap(new PixelSize(bitmapW, bitmapH),
                                                          new Vector(96, 96));

                // Copies the rendered pixels into the bitmap's locked buffer. A null byte array
                // makes Marshal.Copy throw, which the catch turns into a null result.
                using (var lockedBitmap = writeableBitmap.Lock())
                {
                    // Marshal the native byte array into the WriteableBitmap
                    System.Runtime.InteropServices.Marshal.Copy(bytes, 0, lockedBitmap.Address, bytes.Length);
                }
                return writeableBitmap;
            } catch (Exception e)
            {
                
            }
            return null;
        }

        public void StopRendering()
        {
            if (thumbnailThread == null || !thumbnailThread.Rendering)
            {
                return;
            }
            // The stopped thread finishes its current task, exits its loop and cleans itself up;
            // only the reference is dropped here.
            thumbnailThread.Rendering = false;
            thumbnailThread.TaskEvent.Set();
            thumbnailThread = null;
        }

        public void StartRendering()
        {
            // Starts at most one live thread; calling this again while rendering does nothing.
            if (thumbnailThread != null && thumbnailThread.Rendering)
            {
                return;
            }
            thumbnailThread = new ThumbnailRenderThread(this);
            thumbnailThread.Rendering = true;
            thumbnailThread.Start();
        }

        public ThumbnailTask Pop(ThumbnailRenderThread thread)
        {
            lock (lockObject)
            {
                // Stop the thread if it's died (app is exiting)
                if (!thread.Rendering)
                {
                    return null;
                }

                if (renderQueue.Count == 0)
                {
                    return null;
                }

                // Removing from the front gives first-in first-out order, so pages render in the
                // order RenderPage was called.
                ThumbnailTask task = renderQueue[0];
                renderQueue.RemoveAt(0);
                return task;
            }
        }

        public bool IsEmpty
        {
            get
            {
                lock (lockObject)
                {
                    return renderQueue.Count == 0;
                }
            }
        }

        // Signal a new task is available
        public void NotifyTaskAvailable()
        {
            // Guards against no thread, or a thread whose Cleanup has already disposed and cleared
            // its event.
            if (thumbnailThread != null && thumbnailThread.TaskEvent != null)
            {
                thumbnailThread.TaskEvent.Set();
            }
        }
    }
}
