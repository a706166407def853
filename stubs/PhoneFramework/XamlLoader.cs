// Stand-in for the phone's XAML reader, part of its Silverlight framework. For the app's XAML it
// creates the elements that the stand-in has types for, sets their plain attributes, hooks event
// attributes to the component's methods, registers x:Name for FindName and fills property elements.
// Markup extensions (bindings, resources, styles) and elements without a type here are passed over;
// the children of the latter are still read.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string ClrNamespace = "clr-namespace:";

        /// <summary>
        /// Reads the XAML at a URI such as /MainPage.xaml or /ADC;component/MainPage.xaml from the
        /// assembly's resources, which are named by their path in the project.
        /// </summary>
        internal static XElement Read(Assembly assembly, Uri uri)
        {
            string path = uri.OriginalString.TrimStart('/');
            string component = assembly.GetName().Name + ";component/";
            if (path.StartsWith(component, StringComparison.OrdinalIgnoreCase))
                path = path.Substring(component.Length);
            using (Stream stream = assembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                    throw new FileNotFoundException("No XAML resource for " + uri.OriginalString);
                return XElement.Load(stream);
            }
        }

        internal static void Load(object component, Uri uri)
        {
            Fill(component, Read(component.GetType().Assembly, uri), component);
        }

        private static void Fill(object target, XElement element, object component)
        {
            if (target != null)
                foreach (XAttribute attribute in element.Attributes())
                    SetAttribute(target, attribute, component);
            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    // An element that is not a property element is created and named but never
                    // added to its parent, so no tree of elements forms in this stub, unlike
                    // Silverlight, which puts it into the parent's content or children.
                    Create(child, component);
                    continue;
                }
                PropertyInfo property = target?.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                if (property == null)
                    continue;
                foreach (XElement item in child.Elements())
                {
                    object value = Create(item, component);
                    if (value == null)
                        continue;
                    object current = property.GetValue(target);
                    if (current is IDictionary dictionary)
                        dictionary[(string)item.Attribute(X + "Key")] = value;
                    else if (current is IList list)
                        list.Add(value);
                    else
                        property.SetValue(target, value);
                }
            }
        }

        private static object Create(XElement element, object component)
        {
            Type type = Resolve(element.Name, component);
            object created = type == null ? null : Activator.CreateInstance(type);
            string name = (string)element.Attribute(X + "Name");
            if (created != null && name != null && component is FrameworkElement scope)
                scope.NamedElements.Add(new System.Collections.Generic.KeyValuePair<string, object>(name, created));
            Fill(created, element, component);
            return created;
        }

        private static Type Resolve(XName name, object component)
        {
            string[] namespaces;
            Assembly assembly = typeof(XamlLoader).Assembly;
            if (name.NamespaceName == Presentation)
                namespaces = new[] { "System.Windows.Controls", "System.Windows" };
            else if (name.NamespaceName.StartsWith(ClrNamespace))
            {
                string[] parts = name.NamespaceName.Substring(ClrNamespace.Length).Split(';');
                // The assembly named after the semicolon is never loaded: the type is looked up in
                // the assembly that holds this loader, where Silverlight loads the named one.
                namespaces = new[] { parts[0] };
                // A clr-namespace without an assembly is the component's own.
                if (parts.Length == 1)
                    assembly = component.GetType().Assembly;
            }
            else
                return null;
            foreach (string clrNamespace in namespaces)
            {
                Type type = assembly.GetType(clrNamespace + "." + name.LocalName);
                if (type != null)
                    return type;
            }
            return null;
        }

        private static void SetAttribute(object target, XAttribute attribute, object component)
        {
            string name = attribute.Name.LocalName;
            // Attached properties such as Grid.Row are dropped in this stub, where Silverlight
            // sets them.
            if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains('.') || attribute.Value.StartsWith("{"))
                return;
            EventInfo handled = target.GetType().GetEvent(name);
            if (handled != null)
            {
                MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, component, handler));
                return;
            }
            PropertyInfo property = target.GetType().GetProperty(name);
            // An attribute that names no settable property is passed over in this stub, whereas
            // Silverlight's reader throws a XamlParseException.
            if (property == null || !property.CanWrite)
                return;
            Type type = property.PropertyType;
            object value = type.IsEnum ? Enum.Parse(type, attribute.Value)
                : type == typeof(object) ? attribute.Value
                : Convert.ChangeType(attribute.Value, type, CultureInfo.InvariantCulture);
            property.SetValue(target, value);
        }
    }
}
