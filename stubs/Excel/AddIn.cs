// Stand-in for Excel-DNA's loading of an add-in and for Office's ribbon: reads the .dna file, loads
// its ExternalLibrary assembly (the assemblies it refers to are found in its folder, whatever their
// version), registers each public static [ExcelFunction] method under its name,
// calls AutoOpen of each IExcelAddIn, creates each ExcelRibbon subclass, reads its customUI XML and
// calls the onLoad callback with the ribbon (IRibbonUI). Callbacks named in the XML are called by
// name on the ribbon object; what they throw is logged on stderr, as Excel swallows it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;

namespace ExcelStandIn
{
    internal static class AddIn
    {
        public static void Load(XlApplication app, string dnaPath)
        {
            var dna = XDocument.Load(dnaPath);
            var folder = Path.GetDirectoryName(Path.GetFullPath(dnaPath));
            var libraries = dna.Root.Elements().Where(e => e.Name.LocalName == "ExternalLibrary").ToList();
            if (libraries.Count == 0) throw new InvalidDataException(dnaPath + " names no ExternalLibrary.");
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                var file = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            foreach (var library in libraries)
            {
                Load(app, Assembly.LoadFrom(Path.Combine(folder, (string)library.Attribute("Path"))));
            }
        }

        public static void Load(XlApplication app, Assembly assembly)
        {
            var types = assembly.GetExportedTypes().Where(t => t.IsClass).ToList();
            foreach (var method in types.SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static)))
            {
                var function = method.GetCustomAttribute<ExcelFunctionAttribute>();
                if (function != null) app.Functions[method.Name] = new Udf(method, function);
            }
            var creatable = types.Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            foreach (var type in creatable.Where(t => typeof(IExcelAddIn).IsAssignableFrom(t)))
            {
                XlApplication.Catch(type.Name + ".AutoOpen", () => ((IExcelAddIn)Activator.CreateInstance(type)).AutoOpen());
            }
            foreach (var type in creatable.Where(t => typeof(ExcelRibbon).IsAssignableFrom(t)))
            {
                XlApplication.Catch(type.Name, () =>
                {
                    var ribbon = new Ribbon((ExcelRibbon)Activator.CreateInstance(type));
                    app.Ribbons.Add(ribbon);
                    ribbon.Load();
                });
            }
        }
    }

    /// <summary>An add-in's ribbon: its customUI XML and callbacks; the IRibbonUI given to its onLoad.</summary>
    public sealed class Ribbon : IRibbonUI
    {
        internal Ribbon(ExcelRibbon addIn) { AddIn = addIn; }

        public ExcelRibbon AddIn { get; }
        /// <summary>The customUI element, or null when the add-in has no ribbon XML.</summary>
        public XElement CustomUI { get; private set; }
        /// <summary>Invalidate (null) or InvalidateControl (its id): the window reads the controls again.</summary>
        public event Action<string> Invalidated;

        internal void Load()
        {
            var xml = AddIn.GetCustomUI("Microsoft.Excel.Workbook");
            if (string.IsNullOrWhiteSpace(xml)) return;
            CustomUI = XElement.Parse(xml);
            var onLoad = (string)CustomUI.Attribute("onLoad");
            if (onLoad != null) Call(onLoad, this);
        }

        public void Invalidate() { Invalidated?.Invoke(null); }

        public void InvalidateControl(string ControlID) { Invalidated?.Invoke(ControlID); }

        /// <summary>Calls the callback of this name that takes as many arguments; ref arguments come
        /// back in the array. What it throws is logged and null returned.</summary>
        public object Call(string name, params object[] args)
        {
            var method = AddIn.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                Console.Error.WriteLine("ExcelStandIn: no ribbon callback " + name + " taking " + args.Length + " arguments");
                return null;
            }
            try
            {
                return method.Invoke(AddIn, args);
            }
            catch (TargetInvocationException e)
            {
                XlApplication.Log(name, e.InnerException);
                return null;
            }
        }

        public static IRibbonControl Control(XElement control)
        {
            return new RibbonControl((string)control.Attribute("id") ?? (string)control.Attribute("idMso"), (string)control.Attribute("tag") ?? "");
        }

        /// <summary>A control's property ("label", "enabled", "image", "content"…) from its get…
        /// callback, else from its attribute ("image" through the customUI's loadImage).</summary>
        public object Get(XElement control, string property)
        {
            var getter = (string)control.Attribute("get" + char.ToUpperInvariant(property[0]) + property.Substring(1));
            if (getter != null) return Call(getter, Control(control));
            var value = (string)control.Attribute(property);
            var loadImage = (string)CustomUI.Attribute("loadImage");
            if (property == "image") return value != null && loadImage != null ? Call(loadImage, value) : null;
            return value;
        }

        public string Label(XElement control) { return Get(control, "label") as string ?? ""; }
        public bool Enabled(XElement control) { return Flag(Get(control, "enabled"), true); }
        public bool Visible(XElement control) { return Flag(Get(control, "visible"), true); }
        public bool Pressed(XElement control) { return Flag(Get(control, "pressed"), false); }

        private static bool Flag(object value, bool absent)
        {
            return value is bool b ? b : value is string s ? s == "true" || s == "1" : absent;
        }

        /// <summary>A dynamic menu's content (the menu element its getContent returns).</summary>
        public XElement Content(XElement dynamicMenu)
        {
            var xml = Get(dynamicMenu, "content") as string;
            return string.IsNullOrWhiteSpace(xml) ? null : XElement.Parse(xml.Trim());
        }

        /// <summary>Clicks a control: onAction, with the new pressed state for a toggle button.</summary>
        public void Click(XElement control)
        {
            var action = (string)control.Attribute("onAction");
            if (action == null) return;
            if (control.Name.LocalName == "toggleButton") Call(action, Control(control), !Pressed(control));
            else Call(action, Control(control));
        }

        /// <summary>Clicks the control with this id, in the ribbon or in a dynamic menu's content.</summary>
        public void Click(string id)
        {
            var control = Find(id);
            if (control == null) throw new ArgumentException("No ribbon control " + id);
            Click(control);
        }

        public XElement Find(string id)
        {
            var queue = new Queue<XElement>();
            if (CustomUI != null) queue.Enqueue(CustomUI);
            while (queue.Count > 0)
            {
                var e = queue.Dequeue();
                if ((string)e.Attribute("id") == id) return e;
                foreach (var child in e.Elements()) queue.Enqueue(child);
                var content = e.Name.LocalName == "dynamicMenu" ? Content(e) : null;
                if (content != null) queue.Enqueue(content);
            }
            return null;
        }

        /// <summary>Before Excel runs a built-in command, a command element repurposing it (idMso) has
        /// its onAction called, which may cancel it. Returns whether the command goes on.</summary>
        public bool Command(string idMso)
        {
            var command = CustomUI?.Descendants().FirstOrDefault(e => e.Name.LocalName == "command" && (string)e.Attribute("idMso") == idMso);
            var action = (string)command?.Attribute("onAction");
            if (action == null) return true;
            var args = new object[] { Control(command), false };
            Call(action, args);
            return !(bool)args[1];
        }

        private sealed class RibbonControl : IRibbonControl
        {
            public RibbonControl(string id, string tag) { Id = id; Tag = tag; }
            public string Id { get; }
            public string Tag { get; }
        }
    }
}
