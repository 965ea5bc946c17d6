using System;
using System.Windows;
using System.Windows.Threading;

namespace RalneTec
{
    public static class UIElementExtensions
    {
        private static readonly Action EmptyDelegate = delegate { };

        /// <summary>Lets the dispatcher render the element now, in the middle of a long task on the UI thread.</summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }
}
