/*
 * Keeps one shared list of listener providers, seeded with the basic and checked providers. For a
 * control it builds a single composite listener from every provider that reports itself available
 * for that control. Providers added through RegisterProvider apply only to listeners created
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public sealed class ControlListenerFactory
  {
    private static ControlListenerFactory ourInstance = new ControlListenerFactory();
    public static ControlListenerFactory Instance
    {
      get { return ourInstance; }
    }

    private List<IControlListenerProvider> myProviders = new List<IControlListenerProvider>();

    private ControlListenerFactory()
    {
      RegisterProvider(new BasicListener.Provider());
      RegisterProvider(new CheckedListener.Provider());
    }

    public void RegisterProvider(IControlListenerProvider provider)
    {
      if (provider == null)
        throw new ArgumentNullException("provider");
      myProviders.Add(provider);
    }

    public IControlListener CreateControlListener(Control control)
    {
      if (control == null)
        throw new ArgumentNullException("control");

      // Providers are asked in registration order, so the built-in ones come first; if none is
      // available, the composite wraps an empty array.
      List<IControlListener> listeners = new List<IControlListener>();
      foreach (IControlListenerProvider provider in myProviders)
      {
        if (provider.IsAvailable(control))
          listeners.Add(provider.CreateListener(control));
      }

      return new CompositeListener(control, listeners.ToArray());
    }
  }
}
