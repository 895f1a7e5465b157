using System.Collections.Generic;
using System.Diagnostics;

namespace MobileSheetsPro.Annotations;

public class UndoRedoAction<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_undoAction;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string m_redoAction;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T m_undoData;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T m_redoData;

    public string UndoAction
    {
        get { return m_undoAction; }
        private set { m_undoAction = value; }
    }

    public string RedoAction
    {
        get { return m_redoAction; }
        private set { m_redoAction = value; }
    }

    public T UndoData
    {
        get { return m_undoData; }
        set { m_undoData = value; }
    }

    public T RedoData
    {
        get { return m_redoData; }
        set { m_redoData = value; }
    }

    public UndoRedoAction(string undoAction, string redoAction, T undoData, T redoData)
    {
        UndoAction = undoAction;
        RedoAction = redoAction;
        UndoData = undoData;
        RedoData = redoData;
    }

}// class UndoRedoAction

//Maintaining undo/redo states of  client objects
public class UndoRedoBuffer<T> 
{
    /// <summary>
    /// Maximum number of groups kept in the undo buffer.
    /// </summary>
    private int maxUndoGroups = 50; //buffer action thereshold;

    List<List<UndoRedoAction<object>>> m_undoBuffer = new List<List<UndoRedoAction<object>>>();

    List<List<UndoRedoAction<object>>> m_redoBuffer = new List<List<UndoRedoAction<object>>>(); 
    
    List<UndoRedoAction<object>> m_crntloadedUndoList = null; 
    
    List<UndoRedoAction<object>> m_crntloadedRedoList = null; 
    
    UndoRedoListener<object> m_undoRedoListener = null;

    public UndoRedoBuffer(UndoRedoListener<object> listener)
    {
        m_undoRedoListener = listener;
    }

    // any time adding a new object to undo/redo queue, clean up all the graphics objects
    // in the in the Redo queue, as once a new object is added, the Redo queue is no longer valid
    private void CleanUp(UndoRedoAction<object> action) {
        // Only Annotation data needs releasing; other data types are left alone.
        if (action.UndoData != null && action.UndoData is Annotation) {
            ((Annotation) action.UndoData).Cleanup();
        }

        if (action.RedoData != null && action.RedoData is Annotation) {
            ((Annotation) action.RedoData).Cleanup();
        }
    }

    // Add a new action to undo buffer
    // 1)We remove the first the item, if the buffer
    //        size reaches its threshold
    // 2) Clean up the redo buffer, since any time a new action is added
    // the undo/redo buffer is no longer valid
    // 3) Create and insert a new group of actions
    // 4) clear loaded list
    public void AddAction(UndoRedoAction<object> action)
    {
        // Caps the history at maxUndoGroups groups, not single actions; the oldest group's annotations are
        // released before it is dropped.
        if (m_undoBuffer.Count == maxUndoGroups)
        {
            var first = m_undoBuffer[0];
            foreach (var undoAction in first)
                CleanUp(undoAction);
            m_undoBuffer.RemoveAt(0);
        }

        // A new action invalidates everything undone, so every redo group's annotations are
        // released along with the redo buffer.
        foreach (List<UndoRedoAction<object>> group in m_redoBuffer)
            foreach (var undoRedoAction in @group)
                CleanUp(undoRedoAction);
        m_redoBuffer.Clear();

        var newGroup = new List<UndoRedoAction<object>>();
        newGroup.Add(action);
        m_undoBuffer.Add(newGroup);
        // The new group becomes the loaded undo list, so later AddGroupAction calls join it and
        // one Undo reverts them together.
        m_crntloadedUndoList = newGroup;
        m_crntloadedRedoList = null;
    }

    public void AddGroupAction(UndoRedoAction<object> action)
    {
        // With no loaded group (empty history or everything undone), the action is silently
        // dropped.
        if (m_crntloadedUndoList != null)
            m_crntloadedUndoList.Add(action);
    }

    public bool CanUndo
    {
        get
        {
            return m_crntloadedUndoList != null;
        }
    }

    public bool CanRedo
    {
        get
        {
            return m_crntloadedRedoList != null;
        }
    }

    // Undo the previous action
    // 1) get an action group from undo queue
    // 2) Add the action group to redo buffer
    // 3) remove the group from undo buffer
    public bool Undo()
    {
        if (!CanUndo)
            return false;

        if (m_undoRedoListener != null) {
            // The listener can veto; returning false here leaves both buffers and loaded lists
            // unchanged.
            if (!m_undoRedoListener.PreUndo())
                return false;

            foreach (var group in m_crntloadedUndoList) {
                m_undoRedoListener.OnUndo(group.UndoAction, group.UndoData);
            }
        }

        // The newest undo group moves to the redo side and becomes the loaded redo list.
        m_crntloadedRedoList = CommonUtils.RemoveEx(m_undoBuffer, m_undoBuffer.Count - 1);

        // Null when the undo buffer empties, which turns CanUndo false.
        m_crntloadedUndoList = m_undoBuffer.Count == 0 ? null : CommonUtils.Last(m_undoBuffer);


        m_redoBuffer.Add(m_crntloadedRedoList);

        if (m_undoRedoListener != null)
            m_undoRedoListener.PostUndo();
        return true;
    }

    public bool Redo()
    {
        if (!CanRedo)
            return false;

        if (m_undoRedoListener != null) {
            if (!m_undoRedoListener.PreRedo())
                return false;

            foreach (var group in m_crntloadedRedoList) {
                m_undoRedoListener.OnRedo(group.RedoAction, group.RedoData);
            }
        }

        // Mirror of Undo: the newest redo group returns to the undo side and is next to undo.
        m_crntloadedUndoList = CommonUtils.RemoveEx(m_redoBuffer, m_redoBuffer.Count - 1);

        m_crntloadedRedoList = m_redoBuffer.Count == 0 ? null : CommonUtils.Last(m_redoBuffer);

        m_undoBuffer.Add(m_crntloadedUndoList);

        if (m_undoRedoListener != null)
            m_undoRedoListener.PostRedo();
        return true;
    }

    /// <summary>
    /// Drops the newest undo group without releasing its annotations and without touching the redo
    /// side.
    /// </summary>
    public void PopUndo() {
        CommonUtils.RemoveEx(m_undoBuffer, m_undoBuffer.Count - 1);

        m_crntloadedUndoList = m_undoBuffer.Count == 0 ? null : CommonUtils.Last(m_undoBuffer);
    }

    /// <summary>
    /// Releases every annotation held by either buffer, then empties both.
    /// </summary>
    public void Clear()
    {
        m_crntloadedUndoList = null;
        m_crntloadedRedoList = null;

        foreach (var group in m_undoBuffer) {
            foreach (var undoRedoAction in group)
                CleanUp(undoRedoAction);
        }

        m_undoBuffer.Clear();

        foreach (var group in m_redoBuffer) {
            foreach (var undoRedoAction in group)
                CleanUp(undoRedoAction);
        }

        m_redoBuffer.Clear();
    }
}// class UndoRedoBuffer
