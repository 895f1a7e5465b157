using System;
using System.Collections.Generic;
using MobileSheetsPro.Annotations;

namespace MobileSheetsPro {
    /// <summary>
    /// List of AnnotationLayer objects.
    /// </summary>
    public class AnnotationLayerList
    {
        List<AnnotationLayer> layers = new List<AnnotationLayer>();

        public List<AnnotationLayer> Layers {
            get { return layers; }
            set { layers = value; }
        }

        /// <summary>
        /// The index of the active layer (the first one when none is marked active).
        /// </summary>
        public int SheetLayerIndex => Math.Max(0, layers.FindIndex(l => l.Active));

        /// <summary>
        /// Deep clone the annotation layer list.
        /// </summary>
        /// <param name="deepCloneAnnotations"></param>
        public AnnotationLayerList Clone(bool deepCloneAnnotations = false) {
            AnnotationLayerList cloned = new AnnotationLayerList();
            for(int i = 0; i < Layers.Count; i++) {
                // Each layer is cloned through its own Clone, so the new list never shares layer
                // objects with this one; whether annotations are shared depends on
                // deepCloneAnnotations.
                cloned.Layers.Add(Layers[i].Clone(deepCloneAnnotations));
            }

            return cloned;
        }

        /// <summary>
        /// Adds a layer.
        /// </summary>
        /// <param name="layer"></param>
        public void Add(AnnotationLayer layer) {
            Layers.Add(layer);
        }

        /// <summary>
        /// Adds an annotation to a layer.
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="annotation"></param>
        /// <returns>If the annotation was added.</returns>
        public bool AddAnnotation(int layer, Annotation annotation) {
            // An out-of-range layer index returns false instead of throwing, so a caller can
            // ignore a stale layer selection.
            if (layer < 0 || layer >= Layers.Count)
                return false;

            Layers[layer].Add(annotation);
            return true;
        }

        /// <summary>
        /// Gets a layer.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public AnnotationLayer GetLayer(int index) {
            // Out-of-range indexes give null rather than an exception, matching GetLayer's callers
            // that test for null.
            if (index < 0 || index >= Layers.Count)
                return null;

            return Layers[index];
        }

        /// <summary>
        /// Returns a layer by its name.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        public AnnotationLayer GetLayerByName(string name, bool ignoreCase) {
            for(int i = 0; i < Layers.Count; i++) {
                // With ignoreCase false the comparison is ordinal and case-sensitive; the first
                // matching layer in list order wins.
                if (ignoreCase && Layers[i].Name.Equals(name, StringComparison.OrdinalIgnoreCase)) {
                    return Layers[i];
                } else if (!ignoreCase && Layers[i].Name.Equals(name)) {
                    return Layers[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets an annotation in a layer by its index. This will catch the ArgumentOutOfRangeException and return null
        /// so the View can handle the null layer/annotation.
        /// </summary>
        /// <param name="layerIndex"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Annotation Get(int layerIndex, int index) {
            try {
                // Any exception from either index, bad layer or bad annotation, turns into null.
                return Layers[layerIndex][index];
            }catch (Exception) {
                return null;
            }
        }

        public bool HasHighlights {
            get {
                for(int i = 0; i < Layers.Count; i++) {
                    for(int j = 0; j < Layers[i].Annotations.Count; j++) {
                        // Type 2 is the annotation type this property treats as a highlight.
                        if(Layers[i].Annotations[j].Type == 2) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Clears the annotations.
        /// </summary>
        public void Clear() {
            // A Cleanup failure stops cleanup of the remaining annotations but is swallowed so the
            // layers are still removed below.
            try {
                //cleanup the annotations
                for (int i = 0; i < Layers.Count; i++) {
                    AnnotationLayer layer = Layers[i];
                    for (int j = 0; j < layer.Annotations.Count; j++) {
                        layer.Annotations[j].Cleanup();
                    }
                }
            }catch (Exception) {
                //ignore.
            }
            // Runs even if cleanup threw, so the list is always empty afterwards.
            Layers.Clear();
        }

        public void ClearAnnotations() {
            // Unlike Clear, this keeps the layers themselves and only empties them; a Cleanup
            // exception propagates and leaves later layers uncleared.
            foreach (var layer in Layers) {
                foreach (var annotation in layer.Annotations) {
                    annotation.Cleanup();
                }
                layer.Annotations.Clear();
            }
        }

        /// <summary>
        /// Calls cleanup on each layer.
        /// </summary>
        public void Cleanup() {
            // Annotations stay in their layers; only their resources are released.
            foreach (var layer in Layers) {
                foreach(var annotation in layer.Annotations) {
                    annotation.Cleanup();
                }
            }
        }

        public int IndexOf(AnnotationLayer list) {
            return Layers.IndexOf(list);
        }

        public int Size() {
            return Layers.Count;
        }

        public int Count {
            get {
                return Layers.Count;
            }
        }

        public void Sort() {
            // List.Sort is unstable, so layers sharing an Index may end up in any relative order.
            Layers.Sort((a, b) => a.Index.CompareTo(b.Index));
        }

        /// <summary>
        /// If any layer has an annotation on it.
        /// </summary>
        public bool HasAnnotations {
            get {
                for(int i = 0; i < Layers.Count; i++) {
                    if(Layers[i].Count > 0) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool HasCustomStampAnnotations {
            get {
                foreach(var layer in Layers) {
                    foreach(var annotation in layer.Annotations) {
                        if(annotation.Type == 3) {
                            // Type 3 annotations are cast to Stamp; an annotation of type 3 that
                            // is not a Stamp would throw here.
                            Stamp stamp = (Stamp)annotation;
                            // Font-based stamps and stamps whose file path starts with
                            // "TempMobileSheets" do not count as user-made.
                            if (stamp.Image.Type != StampImage.IMAGE_TYPE_FONT && !stamp.Image.FilePath.StartsWith("TempMobileSheets")) {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
    }
}
