/*
 * Bindable pair of a display name and a MIDI command; Name notifies only when changed, Command
 * never notifies, and clearing property-changed handlers also drops the command.
 */
using System;

namespace MobileSheetsPro
{
	public class MidiEntry : BindableObject
	{
		private string mName;
		private MidiCommand mCommand;

		public string Name
		{
			get { return mName; }

			set
			{
				if (mName == null || !mName.Equals(value))
				{
					mName = value;
					onPropertyChanged("Name");
				}
			}
		}

		public MidiCommand Command
		{
			get { return mCommand; }
			set { mCommand = value; }
		}

		#region Property Changed
		public override void ClearPropertyChanged()
		{
			base.ClearPropertyChanged();
			Command = null;
		}
		#endregion
	}
}
