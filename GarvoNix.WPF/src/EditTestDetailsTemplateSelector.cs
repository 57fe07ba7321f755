/*
 * Picks the edit-test-details data template for a DeviceType item by looking up a keyed resource
 * from the container, so each device model gets its own editor layout.
 */
using System.Windows;
using System.Windows.Controls;
using Spruce.DataLayer;

namespace GarvoNix.WPF.Views
{
    public class EditTestDetailsTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            // FindResource exists only on FrameworkElement, and only DeviceType items are mapped.
            // Anything else returns null, which leaves the template choice to WPF's default
            // behaviour.
            if (element != null && item != null && item is DeviceType)
            {
                var devType = (DeviceType)item;

                switch (devType)
                {
                    case DeviceType.RS300:
                        
                        // For example, DeviceType.RS300 resolves RS300Template. FindResource
                        // searches the element's resource scope and throws if the key is missing.
                        return element.FindResource("RS300Template") as DataTemplate;
                    case DeviceType.RS800:
                        
                        return element.FindResource("RS800Template") as DataTemplate;
                    case DeviceType.SN1027:
                        
                        return element.FindResource("SN1027Template") as DataTemplate;
                    default:
                        
                        // Any DeviceType value not listed above gets RS2Template.
                        return element.FindResource("RS2Template") as DataTemplate;
                }

            }
            return null;
        }
    }
}
