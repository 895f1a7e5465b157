namespace MobileSheetsPro
{
    /// <summary>
    /// Told when the selection of a MultiComboBox has changed; the combo box is passed.
    /// </summary>
    public interface MultiComboListener
    {
        void OnItemsSelected(object comboBox);
    }
}
