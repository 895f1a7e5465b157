/*
 * Generic undo/redo callbacks: bool pre-hooks, handlers receiving an action string and data, and
 * post-hooks.
 */
namespace MobileSheetsPro.Annotations;

public interface UndoRedoListener<T> {
    bool PreUndo();
    bool PreRedo();
    void OnUndo(string action, T data);
    void OnRedo(string action, T data);
    void PostUndo();
    void PostRedo();
}
