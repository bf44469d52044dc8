/*
 * Two helpers for instrument method editor pages that follow the values of property steps.
 * EnableController watches one controller: while its step is connected it listens to the numeric
 * value, and on each value change or page entry it enables its controls when the value is present
 * and non-zero. It raises EnabledChanged only when that state flips. PropertyStepConstraintChecker
 * listens to several controllers and raises OnCheckConstraints when any step connects, when any
 * connected value changes and when the page validates. The actual check is left to the handlers of
 * that event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Enables the controls in <see cref="ControlledItems"/> while the property of a controller (for
    /// example the check box of a temperature control) is on, that is, not zero.
    /// </summary>
    public class EnableController : IPageEnableController
    {
        private readonly PropertyStepController m_Controller;
        private readonly EnableControllerCollection m_ControlledItems = new EnableControllerCollection();
        /// <summary>
        /// Holds the controller's value only while a step is connected and the value is numeric;
        /// while it is null, Update changes nothing.
        /// </summary>
        private INumericSymbolValue m_Value;
        /// <summary>
        /// Starts as true, so a first Update that finds the value zero or empty raises
        /// EnabledChanged, and one that finds a non-zero value does not.
        /// </summary>
        private bool m_Enabled = true;

        public EnableController(IEditorComponent component, PropertyStepController controller)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            if (controller == null)
                throw new ArgumentNullException("controller");
            m_Controller = controller;
            // The value is fetched on each connect rather than read here, so it follows whichever
            // step the controller is currently bound to.
            m_Controller.PropertyStepConnected += Controller_PropertyStepConnected;
            m_Controller.PropertyStepDisconnecting += Controller_PropertyStepDisconnecting;
            component.PageEnterEvent += Component_PageEnterEvent;
        }

        /// <summary>Gets the controls that follow the controller's value.</summary>
        public IEnableControllerCollection<Control> ControlledItems
        {
            get { return m_ControlledItems; }
        }

        /// <summary>Gets whether the controlled items are enabled.</summary>
        public bool Enabled
        {
            get { return m_Enabled; }
        }

        public event EventHandler<EventArgs> EnabledChanged;

        private void Controller_PropertyStepConnected(object sender, EventArgs e)
        {
            // The as-cast leaves m_Value null for a value that is not numeric, so the controls
            // then keep whatever state they had.
            m_Value = m_Controller.SymbolValue as INumericSymbolValue;
            if (m_Value != null)
                m_Value.PropertyChanged += Value_PropertyChanged;
            Update();
        }

        private void Controller_PropertyStepDisconnecting(object sender, EventArgs e)
        {
            // The handler comes off before the reference is dropped, so a value from a step that
            // is no longer connected stops driving the controls.
            if (m_Value != null)
                m_Value.PropertyChanged -= Value_PropertyChanged;
            m_Value = null;
        }

        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Entering the page applies the current state again, which also reaches controls added
            // to ControlledItems after the last value change.
            Update();
        }

        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        private void Update()
        {
            if (m_Value == null)
                return;
            // An empty value counts as off; for example 0 disables the controls, while 0.5 or -1
            // enables them.
            bool enabled = m_Value.Value.HasValue && m_Value.Value.Value != 0;
            foreach (Control item in m_ControlledItems)
            {
                if (item != null)
                    item.Enabled = enabled;
            }
            // The controls are set on every call, but the event fires only on a transition; two
            // non-zero values in a row raise it at most once.
            if (enabled != m_Enabled)
            {
                m_Enabled = enabled;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A private List subclass lets the class enumerate and fill the items while the public
        /// property exposes only the interface.
        /// </summary>
        private class EnableControllerCollection : List<Control>, IEnableControllerCollection<Control>
        {
        }
    }

    /// <summary>
    /// Raises <see cref="OnCheckConstraints"/> whenever one of the values of a set of controllers
    /// changes while the page is shown, and when the page is validated, so that a controller of
    /// several values can check how they fit together.
    /// </summary>
    public class PropertyStepConstraintChecker
    {
        private readonly PropertyStepController[] m_Controllers;

        public PropertyStepConstraintChecker(IEditorComponent component, PropertyStepController[] controllers)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            if (controllers == null)
                throw new ArgumentNullException("controllers");
            m_Controllers = controllers;
            // Each controller in the array gets both handlers; the shared handlers find their
            // controller through the event's sender.
            foreach (PropertyStepController controller in m_Controllers)
            {
                controller.PropertyStepConnected += Controller_PropertyStepConnected;
                controller.PropertyStepDisconnecting += Controller_PropertyStepDisconnecting;
            }
            component.PageValidationEvent += Component_PageValidationEvent;
        }

        public event EventHandler<EventArgs> OnCheckConstraints;

        private void Controller_PropertyStepConnected(object sender, EventArgs e)
        {
            ((PropertyStepController)sender).SymbolValue.PropertyChanged += SymbolValue_PropertyChanged;
            // Connecting raises a check as well, so the constraints are evaluated as soon as a
            // value becomes available, not only after the first edit.
            RaiseCheckConstraints();
        }

        /// <summary>
        /// The handler is removed while the sender still has this value, which is the same value it
        /// was attached to on connect.
        /// </summary>
        private void Controller_PropertyStepDisconnecting(object sender, EventArgs e)
        {
            ((PropertyStepController)sender).SymbolValue.PropertyChanged -= SymbolValue_PropertyChanged;
        }

        private void SymbolValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseCheckConstraints();
        }

        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            RaiseCheckConstraints();
        }

        private void RaiseCheckConstraints()
        {
            if (OnCheckConstraints != null)
                OnCheckConstraints(this, EventArgs.Empty);
        }
    }
}
