/*
 * Keeps named controls in a dictionary keyed by name, filled by passing itself to
 * CommonUtils.FillControlMap with a root view, for typed lookup.
 */
using Avalonia.Controls;
using System.Collections.Generic;

namespace MobileSheetsPro;


public class ControlMap : Dictionary<string, Control>
{
    public ControlMap() { }

    public ControlMap(Control rootView)
    {
        CommonUtils.FillControlMap(rootView, this);
    }

    /// <summary>
    /// Returns null both when the name is absent and when the stored control is not a T.
    /// </summary>
    public T? FindControl<T>(string name) where T : Control
    {

        if (TryGetValue(name, out var control))
        {
            if (control is T typed)
            {
                return typed;
            }
        }

        return null;
    }
}
