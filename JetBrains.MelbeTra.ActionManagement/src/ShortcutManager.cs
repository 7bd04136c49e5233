/*
 * Sits in the window message path and turns raw Win32 keyboard and mouse messages into action
 * executions. ProcessMessage tracks held modifier keys and runs a state machine that reads a first
 * chord and, for two-step shortcuts, a second one. It looks candidates up in maps filled by
 * AddShortcut, and the GetAction overloads pick the first registered action whose Update accepts
 * the current data context. Messages swallowed while a sequence is pending are queued; if the
 * sequence fails, FlushMessages replays them so the target window still gets them in order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement.Impl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.DataStructures;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.ActionManagement
{
  class ShortcutManager
  {
    /// <summary>
    /// Win32 message identifiers this class switches on.
    /// </summary>
    private static class WinApi
    {
      public const int WM_KEYDOWN = 0x0100;
      public const int WM_KEYUP = 0x0101;
      public const int WM_CHAR = 0x0102;
      public const int WM_SYSKEYDOWN = 0x0104;
      public const int WM_SYSKEYUP = 0x0105;
      public const int WM_SYSCHAR = 0x0106;
      public const int WM_SYSDEADCHAR = 0x0107;
      public const int WM_LBUTTONDOWN = 0x0201;
      public const int WM_RBUTTONDOWN = 0x0204;
      public const int WM_MBUTTONDOWN = 0x0207;
      public const int WM_XBUTTONDOWN = 0x020B;
    }

    /// <summary>
    /// Keyed by the only chord of a SingleShortcut or the first chord of a DoubleShortcut, so one
    /// key press can lead to both kinds.
    /// </summary>
    private OneToListMap<KeyboardShortcut, ActionShortcut> myKeysToShortcutMap = new OneToListMap<KeyboardShortcut, ActionShortcut>();
    /// <summary>
    /// Several actions may share one shortcut; GetAction tries them in list order.
    /// </summary>
    private OneToListMap<ActionShortcut, ExecutableAction> myShortcutToActionMap = new OneToListMap<ActionShortcut, ExecutableAction>();
    /// <summary>
    /// Reverse of the previous map, kept in step by AddShortcut and RemoveShortcut and read by
    /// GetShortcuts.
    /// </summary>
    private OneToListMap<ExecutableAction, ActionShortcut> myActionToShortcutMap = new OneToListMap<ExecutableAction, ActionShortcut>();
    /// <summary>
    /// Messages held back while a sequence is undecided; they are either replayed or discarded as a
    /// whole.
    /// </summary>
    private List<Message> myMessages = new List<Message>();
    /// <summary>
    /// Keyed by the exact modifier set each mouse shortcut was registered with.
    /// </summary>
    private OneToListMap<KeyboardModifiers, MouseClickShortcut> myKeysToMouseShortcutMap = new OneToListMap<KeyboardModifiers, MouseClickShortcut>();
    private Dictionary2<ActionShortcutPair, string> myScopes = new Dictionary2<ActionShortcutPair, string>();
    /// <summary>
    /// The window the pending sequence began in; IntPtr.Zero when nothing is pending.
    /// </summary>
    private IntPtr myInputHandle = IntPtr.Zero;

    enum State { ReadingFirstShortcut, ReadingSecondShortcut, IME }

    private State myState;
    /// <summary>
    /// Flags accumulated from modifier key-downs and pruned on key-ups and by the system modifier
    /// state.
    /// </summary>
    private KeyboardModifiers myModifiers;
    /// <summary>
    /// Candidates whose first chord matched, consulted on the next key press.
    /// </summary>
    private List<DoubleShortcut> myDoubleShortcuts;
    private bool myKeyPressedWhileSecond;

    public ShortcutManager()
    {
    }

    /// <summary>
    /// Returns the first action for this shortcut whose Update accepts dataContext, or null when
    /// shortcut is null or no action does.
    /// </summary>
    private ExecutableAction GetAction(ActionShortcut shortcut, IDataContext dataContext)
    {
      if (shortcut == null)
        return null;
      IList<ExecutableAction> actions = myShortcutToActionMap[shortcut];
      foreach(ExecutableAction action in actions)
      {
        if (action.Update(dataContext))
          return action;
      }
      return null;
    }

    /// <summary>
    /// The exact chord is looked up first; generalized modifier variants are tried only when no
    /// exact entry exists, so ControlLeft+K reaches a shortcut registered as Control+K. Single
    /// shortcuts are tried in order and the first enabled one wins at once. Double shortcuts met
    /// before that point are collected into doubleShortcuts for the second step.
    /// </summary>
    private ExecutableAction GetAction(KeyboardShortcut keys, ref List<DoubleShortcut> doubleShortcuts)
    {
      var allKeysToShortcutMap = new List<ActionShortcut>();

      if (!myKeysToShortcutMap.ContainsKey(keys))
      {
        KeyboardModifiers[] genModifiers;

        if ((genModifiers = KeyboardModifiersUtils.GenericModifiers(keys.Modifiers)) != null)
          for (int i = 0; i < genModifiers.Length; i++)
          {
            KeyboardShortcut shortcut = new KeyboardShortcut(keys.Key, genModifiers[i]);
            allKeysToShortcutMap.AddRange(myKeysToShortcutMap[shortcut]);
          }

      }
      else
        allKeysToShortcutMap.AddRange(myKeysToShortcutMap[keys]);

      if (allKeysToShortcutMap.Count > 0)
      {
        // Fetched only when there is at least one candidate to test.
        IDataContext dataContext = ActionManagerBase.Instance.GetDataContext();

        foreach(ActionShortcut shortcut in allKeysToShortcutMap)
        {
          SingleShortcut single = shortcut as SingleShortcut;
          if (single != null)
          {
            ExecutableAction builder = GetAction(single, dataContext);
            if (builder == null)
              continue;
            return builder;
          }
          Logger.Assert(shortcut is DoubleShortcut, "Shortcut is not DoubleShortcut");
          doubleShortcuts.Add((DoubleShortcut)shortcut);
        }
      }

      return null;
    }

    /// <summary>
    /// The second chord is checked with Accept, so a generic modifier in the registered chord
    /// matches either side; the first enabled action wins.
    /// </summary>
    private ExecutableAction GetAction(List<DoubleShortcut> doubleShortcuts, KeyboardShortcut keys)
    {
      IDataContext dataContext = ActionManagerBase.Instance.GetDataContext();
      foreach(DoubleShortcut doubleShortcut in doubleShortcuts)
      {
        if (doubleShortcut.SecondShortcut.Accept(keys))
        {
          ExecutableAction builder = GetAction(doubleShortcut, dataContext);
          if (builder != null)
            return builder;
        }
      }

      return null;
    }

    bool myProcessMessages = true;
    /// <summary>
    /// Returns true when the message was consumed and the caller must not dispatch it.
    /// </summary>
    public bool ProcessMessage(ref Message m)
    {
      // Off while FlushMessages replays the queue, so replayed messages pass through instead of
      // being captured again.
      if (!myProcessMessages)
        return false;

      // Drops any tracked modifier whose family the system no longer reports as held, covering
      // key-ups this method never saw.
      myModifiers &= KeyboardModifiersUtils.FetchModifiersMask(Control.ModifierKeys);

      // Leaving dispatchFurther false swallows and queues the message; hardFlushMessages replays
      // the queue; messageAlreadyExecuted keeps the message that triggered an action out of the
      // queue.
      bool dispatchFurther = true;
      bool hardFlushMessages = false;
      bool messageAlreadyExecuted = false;

      switch (m.Msg)
      {
        case WinApi.WM_KEYDOWN:
        case WinApi.WM_SYSKEYDOWN:
        {
          if ((int) m.WParam == 0xE5) // VK_PROCESSKEY
          {
            // The key goes to the input method, so chord reading stops here.
            Logger.Assert(myState == State.ReadingFirstShortcut);
            myState = State.IME;
          }
          else
          {
            Keys keys = GetKeys(m.WParam, m.LParam);
            // WParam holds only the virtual key, so modifiers come from myModifiers, and storing
            // the normalized flags back lets modifier key-downs accumulate. For example,
            // LControlKey yields ControlLeft with key None, and a later K then forms
            // ControlLeft+K.
            KeyboardShortcut keyboardKeys = new KeyboardShortcut(keys, myModifiers);
            myModifiers = keyboardKeys.Modifiers;

            // Keystrokes arriving in a different window abandon the pending sequence, and the
            // queued messages are replayed.
            if (myInputHandle != IntPtr.Zero && myInputHandle != m.HWnd)
            {
              // reset to have clean state

              myInputHandle = IntPtr.Zero;
              myState = State.ReadingFirstShortcut;
              hardFlushMessages = true;
              break;
            }

            switch (myState)
            {
              case State.ReadingFirstShortcut:
              {
                List<DoubleShortcut> newDoubleShortcuts = new List<DoubleShortcut>();
                ExecutableAction builder = GetAction(keyboardKeys, ref newDoubleShortcuts);
                if (builder != null)
                {
                  // The queued messages belonged to the matched chord, so they are dropped rather
                  // than replayed.
                  myMessages.Clear();
                  ActionManager.Instance.ExecuteAction(builder);

                  myInputHandle = IntPtr.Zero;
                  dispatchFurther = false;
                  hardFlushMessages = false;
                  messageAlreadyExecuted = true;
                  break;
                }
                // Swallows the first chord and waits for a second one in this window.
                if (newDoubleShortcuts.Count > 0)
                {
                  myInputHandle = m.HWnd;
                  myDoubleShortcuts = newDoubleShortcuts;
                  myState = State.ReadingSecondShortcut;
                  myKeyPressedWhileSecond = false;
                  dispatchFurther = false;
                  break;
                }
                // A real key with no match replays the queue, and this message is then dispatched
                // after it.
                if (keyboardKeys.Key != 0)
                  // just reset, so next tries may match
                {
                  myInputHandle = IntPtr.Zero;
                  hardFlushMessages = true;
                  break;
                }

                // A bare modifier press is held back because it may start a chord.
                myInputHandle = m.HWnd;
                dispatchFurther = false;
                break;
              }

              case State.ReadingSecondShortcut:
              {
                ExecutableAction builder = GetAction(myDoubleShortcuts, keyboardKeys);
                if (builder != null)
                {
                  ActionManager.Instance.ExecuteAction(builder);

                  myState = State.ReadingFirstShortcut;
                  myDoubleShortcuts = null;
                  myMessages.Clear();
                  dispatchFurther = false;
                  hardFlushMessages = false;
                  messageAlreadyExecuted = true;
                  myInputHandle = IntPtr.Zero;

                  break;
                }
                if (keyboardKeys.Key != 0) // just reset, so next tries may match
                {
                  myInputHandle = IntPtr.Zero;
                  hardFlushMessages = true;
                  myDoubleShortcuts = null;
                  myState = State.ReadingFirstShortcut;
                  break;
                }
                // Further modifier presses while waiting are held back.
                dispatchFurther = false;
                break;
              }

              // Also reached in the IME state, after which the message is dispatched normally.
              default:
                Logger.LogError("Unepected state {0}", myState);
                break;
            }
          }
          break;
        }
        case WinApi.WM_KEYUP:
        case WinApi.WM_SYSKEYUP:
          Keys releasedKeys = GetKeys(m.WParam, m.LParam);
          // For a modifier key-up the key is None and its sided flag is removed; for example,
          // LControlKey up clears ControlLeft. Other key-ups leave myModifiers unchanged.
          KeyboardShortcut released = new KeyboardShortcut(releasedKeys);
          if (released.Key == 0)
          {
            myModifiers = (KeyboardModifiers) myModifiers & ~released.Modifiers;

            if (myState == State.ReadingSecondShortcut && myModifiers == 0 && myKeyPressedWhileSecond)
            {
              // when released modifiers while reading second shortcut and no other keys pressed:
              // forget last changed while additional modifiers are presset

              hardFlushMessages = true;
              myState = State.ReadingFirstShortcut;
              myInputHandle = IntPtr.Zero;
            }
          }
          if (myState == State.ReadingFirstShortcut && myModifiers == 0)
            // if no modifiers pressed, break current keystroke sequence
            hardFlushMessages = true;

          // Every key-up is held back and reaches the window only when the queue is replayed.
          dispatchFurther = false;
          break;

        case WinApi.WM_CHAR:
        case WinApi.WM_SYSCHAR:
        case WinApi.WM_SYSDEADCHAR:
          // Characters produced while the second chord is awaited are held, so they do not reach
          // the window before the sequence is decided.
          if (myState == State.ReadingSecondShortcut)
            dispatchFurther = false;
          break;

        // mouse handling

        case WinApi.WM_LBUTTONDOWN:
          ProcessMouseClick(MouseButtons.Left, m.LParam, ref dispatchFurther, ref hardFlushMessages);
          break;

        case WinApi.WM_RBUTTONDOWN:
          ProcessMouseClick(MouseButtons.Right, m.LParam, ref dispatchFurther, ref hardFlushMessages);
          break;

        case WinApi.WM_MBUTTONDOWN:
          ProcessMouseClick(MouseButtons.Middle, m.LParam, ref dispatchFurther, ref hardFlushMessages);
          break;

        case WinApi.WM_XBUTTONDOWN:
          // The high word of wParam names the button: 2 is XButton2, otherwise it is XButton1.
          MouseButtons xbutton = (((int) m.WParam >> 16) & 0xffff) == 2 ? MouseButtons.XButton2 : MouseButtons.XButton1;
          ProcessMouseClick(xbutton, m.LParam, ref dispatchFurther, ref hardFlushMessages);
          break;
      }

      // The message that triggered an executed action is not kept, so it is never replayed.
      if (!dispatchFurther && !messageAlreadyExecuted)
        myMessages.Add(m);

      // Runs after queuing, so the current swallowed message is replayed along with the others in
      // arrival order.
      if (hardFlushMessages)
        FlushMessages();

      return !dispatchFurther;
    }

    private void ProcessMouseClick(MouseButtons button, IntPtr lParam, ref bool dispatchFurther, ref bool flushMessages)
    {
      // X is the low word of lParam and y the high word. The uint cast keeps the right shift from
      // carrying the sign bit, and both values are read unsigned.
      uint _lParam = (uint) (int) lParam;
      int x = (int) (_lParam & 0xffff);
      int y = (int) ((_lParam >> 16) & 0xffff);

      IDataContext dataContext = ActionManagerBase.Instance.GetDataContext(new Point(x, y));
      // The exact modifier set is tried first. The bitwise button test lets an Any or AnyX
      // shortcut match each button it covers.
      IList<MouseClickShortcut> shortcuts = myKeysToMouseShortcutMap[myModifiers];
      ExecutableAction action = null;
      if (shortcuts != null)
      {
        foreach(MouseClickShortcut shortcut in shortcuts)
          if ((shortcut.Buttons & button) != 0)
          {
            action = GetAction(shortcut, dataContext);
            if (action != null)
              break;
          }
      }

      // Falls back to generalized modifiers, as for keyboard chords; with no sided flags held the
      // list stays empty.
      if (action == null)
      {
        List<MouseClickShortcut> allKeysToShortcutMap = new List<MouseClickShortcut>();

        KeyboardModifiers[] genModifiers;

        if ((genModifiers = KeyboardModifiersUtils.GenericModifiers(myModifiers)) != null)
        {
          for (int i = 0; i < genModifiers.Length; i++)
          {
            KeyboardModifiers shortcut = genModifiers[i];
            IList<MouseClickShortcut> list = myKeysToMouseShortcutMap[shortcut];
            if (list != null)
              allKeysToShortcutMap.AddRange(list);
          }
        }

        if (allKeysToShortcutMap.Count > 0)
        {
          foreach(MouseClickShortcut shortcut in allKeysToShortcutMap)
          {
            if ((shortcut.Buttons & button) != 0)
            {
              action = GetAction(shortcut, dataContext);
              if (action != null)
                break;
            }
          }
        }
      }

      // A click that runs an action ends any pending sequence and discards the queue.
      if (action != null)
      {
        ActionManager.Instance.ExecuteAction(action);

        myState = State.ReadingFirstShortcut;
        myDoubleShortcuts = null;
        myMessages.Clear();
        dispatchFurther = false;
        myInputHandle = IntPtr.Zero;
      }
      else
      {
        // Otherwise the queue is replayed and the click is dispatched after it; myState is left
        // unchanged.
        myInputHandle = IntPtr.Zero;
        flushMessages = true;
      }
    }

    /// <summary>
    /// Bit 24 of lParam is the extended-key flag. Generic or sided Alt, Shift and Control codes are
    /// rewritten to the sided code that flag selects, so FetchModifiers can map them to sided
    /// flags; other keys pass through unchanged.
    /// </summary>
    private Keys GetKeys(IntPtr wParam, IntPtr lParam)
    {
      Keys keys = (Keys) (int) wParam;
      bool isExtended = (((int) lParam) & 0x1000000) != 0;

      switch (keys)
      {
        case Keys.Menu:
        case Keys.LMenu:
        case Keys.RMenu:
          keys = isExtended ? Keys.RMenu : Keys.LMenu;
          break;

        case Keys.ShiftKey:
        case Keys.LShiftKey:
        case Keys.RShiftKey:
          keys = isExtended ? Keys.RShiftKey : Keys.LShiftKey;
          break;

        case Keys.ControlKey:
        case Keys.LControlKey:
        case Keys.RControlKey:
          keys = isExtended ? Keys.RControlKey : Keys.LControlKey;
          break;
      }

      return keys;
    }

    /// <summary>
    /// While interception is off, SendMessage delivers each queued message in order; the list is
    /// then cleared.
    /// </summary>
    private void FlushMessages()
    {
      myProcessMessages = false;

      for (int i = myMessages.Count, j = 0; j < i; j++)
      {
        Message message = myMessages[j];
        Win32Declarations.SendMessage(message.HWnd, message.Msg, message.WParam, message.LParam);
      }

      myMessages.Clear();

      myProcessMessages = true;
    }

    /// <summary>
    /// Registers the pair in both directions, indexes it by its first chord or by its mouse
    /// modifiers depending on its type, and records its scope.
    /// </summary>
    public void AddShortcut(ActionShortcut shortcut, ExecutableAction action, string scope)
    {
      myShortcutToActionMap.AddValue(shortcut, action);
      myActionToShortcutMap.AddValue(action, shortcut);

      SingleShortcut singleShortcut;
      if ((singleShortcut = shortcut as SingleShortcut) != null)
        myKeysToShortcutMap.AddValue(singleShortcut.Shortcut, singleShortcut);

      DoubleShortcut doubleShortcut;
      if ((doubleShortcut = shortcut as DoubleShortcut) != null)
        myKeysToShortcutMap.AddValue(doubleShortcut.FirstShortcut, doubleShortcut);

      MouseClickShortcut mouseShortcut;
      if ((mouseShortcut = shortcut as MouseClickShortcut) != null)
        myKeysToMouseShortcutMap.AddValue(mouseShortcut.Modifiers, mouseShortcut);

      myScopes.Add(new ActionShortcutPair(shortcut, action), scope);
    }

    /// <summary>
    /// Undoes AddShortcut for the same shortcut and action pair.
    /// </summary>
    public void RemoveShortcut(ActionShortcut shortcut, ExecutableAction action)
    {
      myShortcutToActionMap.RemoveValue(shortcut, action);
      myActionToShortcutMap.RemoveValue(action, shortcut);

      SingleShortcut singleShortcut;
      if ((singleShortcut = shortcut as SingleShortcut) != null)
        myKeysToShortcutMap.RemoveValue(singleShortcut.Shortcut, singleShortcut);

      DoubleShortcut doubleShortcut;
      if ((doubleShortcut = shortcut as DoubleShortcut) != null)
        myKeysToShortcutMap.RemoveValue(doubleShortcut.FirstShortcut, doubleShortcut);

      MouseClickShortcut mouseShortcut;
      if ((mouseShortcut = shortcut as MouseClickShortcut) != null)
        myKeysToMouseShortcutMap.RemoveValue(mouseShortcut.Modifiers, mouseShortcut);

      myScopes.Remove(new ActionShortcutPair(shortcut, action));
    }

    /// <summary>
    /// Returns the scope AddShortcut recorded for this exact pair.
    /// </summary>
    public string GetScope(ActionShortcut shortcut, IExecutableAction action)
    {
      return myScopes[new ActionShortcutPair(shortcut, action)];
    }

    public IList<ActionShortcut> GetShortcuts(ExecutableAction executableAction)
    {
      return myActionToShortcutMap[executableAction];
    }
  }
}
