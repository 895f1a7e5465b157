/*
 * Recognises a multi-step MIDI trigger by stepping through its commands in order. _stage indexes
 * the command expected next and is shared by the channel and SysEx paths. A match leaves _stage in
 * place until the command reports completion, then advances to the next command. A mismatch
 * returns to the first command. Completing the last command returns true once and rewinds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MobileSheetsPro {
   public class MidiAction {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _id = -1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int _action;
      private int _stage = 0;

      public int Id {
         get { return _id; }
         set { _id = value; }
      }

      public int Action {
         get { return _action; }
         set { _action = value; }
      } 
      [DebuggerBrowsable(DebuggerBrowsableState.Never)] private List<MidiCommand> _commands;

      public List<MidiCommand> Commands {
         get { return _commands; }
         set { _commands = value; }
      }

      /// <summary>
      /// With an empty list, both receive methods return false at once.
      /// </summary>
      public MidiAction() {
         Commands = new List<MidiCommand>();
      }

      public MidiAction(int id, int action, List<MidiCommand> commands) {
         Id = id;
         Action = action;
         Commands = commands;

         // SysEx commands get their hash computed up front, before OnSysExReceived compares the
         // incoming hash.
         foreach (MidiCommand command in Commands) {
            if (command.IsSysEx) {
               command.CalculateSysexHash();
            }
         }
      }
      
      /// <summary>
      /// Example with two commands: a match completing the first moves _stage to 1. A match
      /// completing the second rewinds to 0 and returns true. Any mismatch between them rewinds to
      /// 0 and returns false.
      /// </summary>
      public bool OnMidiReceived(int type, int channel, int msb, int value, string inputPort) {
         if (_stage >= Commands.Count)
            return false;
         MidiCommand command = Commands[_stage];

         if (command.IsMatch(type, channel, msb, value, inputPort)) {
            if (command.IsCompleted) {
               command.ResetStage();
               _stage++;
               if (_stage >= Commands.Count) {
                  _stage = 0;
                  return true;
               }
            }
         } else {
            _stage = 0;            
         }

         return false;
      }

      public bool OnSysExReceived(byte[] bytes, int hash, string inputPort) {

         if (_stage >= Commands.Count)
            return false;
         MidiCommand command = Commands[_stage];

         if (command.IsMatch(bytes, hash, inputPort)) {
            if (command.IsCompleted) {
               command.ResetStage();
               _stage++;
               if (_stage >= Commands.Count) {
                  _stage = 0;
                  return true;
               }
            }
         } else {
            _stage = 0;            
         }

         return false;
      }

      public MidiAction Clone() {
         // The new list holds the same MidiCommand objects, so their inner stages are shared with
         // this action. The constructor also recomputes SysEx hashes.
         return new MidiAction(Id, Action, new List<MidiCommand>(Commands));
      }
   }
}
