/*
 * Checks that XAML bindings name public properties that exist on the view models they bind
 * against, without running WPF. ReadTypes scans every dll in the test output directory once, when
 * the class initializes. For each type it records whether it is an interface, its interfaces and
 * base type, and its public readable properties with their type names as text. Walk recurses
 * through each XAML file as XML, tracking the current data-context type, and Resolve follows every
 * binding path member by member through that table. Paths that leave the table yield Unknown and
 * are not checked further.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace ElviDex.Tests.TormeTo
{
    /// <summary>
    /// The views' bindings against the view models they show: the XAML of TormeTo.UI, the Rhino panel
    /// and the App Editor window (copied to Xaml/) read as XML. WPF does not run here and view models
    /// with WPF-typed members do not load under Mono, so their properties are read from the metadata.
    /// </summary>
    public class ViewsTests
    {
        /// <summary>
        /// Returned by Resolve instead of failing when a path reaches a type that is not in the
        /// table, and produced by TypeNames for generic parameters and function pointers.
        /// </summary>
        private const string Unknown = "?";
        private static readonly string XamlDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Xaml");
        /// <summary>
        /// Keyed by "Namespace.Name" without generic arguments, the form that Resolve and Member
        /// look up; being static, the dll scan runs once for all tests.
        /// </summary>
        private static readonly Dictionary<string, (bool IsInterface, List<string> Bases, Dictionary<string, string> Properties)> Types = ReadTypes();

        [Fact]
        public void BindingsNameMembersOfTheirViewModels()
        {
            // Views.xaml starts with no type: its types come only from the DataType attributes of
            // the templates inside it.
            Check("Views.xaml", null);
            // Each of these views is checked against a named view model, which must first be found
            // among the scanned types.
            foreach (var (file, viewModel) in new[] { ("ElviDexDocPanel.xaml", "SdRhinoClient.Views.SdDocPanelViewModel"), ("AppEditor.xaml", "LanroVio.ViewModels.EditorInstanceSingleton") })
            {
                Assert.True(Types.ContainsKey(viewModel), $"{file}: no type {viewModel}");
                Check(file, viewModel);
            }
        }

        private static void Check(string file, string type) => Walk(XElement.Load(Path.Combine(XamlDir, file)), type, file);

        /// <summary>
        /// A DataTemplate's DataType, or a DataContext binding, sets the type the element's bindings
        /// and its children's resolve against; a user control's XAML is read with its template's type.
        /// </summary>
        private static void Walk(XElement element, string type, string file)
        {
            // Matches DataType="{x:Type prefix:Name}"; group 1 is the XML prefix and group 2 the
            // class name.
            var dataType = Regex.Match((string)element.Attribute("DataType") ?? "", @"\{x:Type (\w+):(\w+)\}");
            if (dataType.Success)
            {
                // The prefix maps to a namespace such as "clr-namespace:A.B;assembly=C"; splitting
                // on ':' and ';' makes piece 1 A.B, which gives the type name "A.B.Name".
                type = element.GetNamespaceOfPrefix(dataType.Groups[1].Value).NamespaceName.Split(':', ';')[1] + "." + dataType.Groups[2].Value;
                Assert.True(Types.ContainsKey(type), $"{file}: no type {type}");
            }
            // A DataContext binding moves the current type to the bound member's type before this
            // element's own bindings and its children are resolved.
            var dataContext = BindingPath((string)element.Attribute("DataContext"));
            if (dataContext != null)
                type = Resolve(type, dataContext, file);
            // DataContext is left out here because it was already resolved above; each attribute
            // keeps its name so Command targets can be recognised.
            var bindings = element.Attributes().Where(a => a.Name != "DataContext").Select(a => (Target: a.Name.LocalName, Path: BindingPath(a.Value)));
            // A Binding element's Path attribute holds a bare path, not "{Binding ...}", so
            // BindingPath would return null for it and it is added by hand.
            if (element.Name.LocalName == "Binding")
                bindings = bindings.Append(("Path", (string)element.Attribute("Path")));
            foreach (var binding in bindings.Where(b => b.Path != null))
            {
                var found = Resolve(type, binding.Path, file);
                // Only paths that resolve to a known type are tested for ICommand; Unknown passes.
                if (binding.Target == "Command" && found != Unknown)
                    Assert.True(found == "System.Windows.Input.ICommand", $"{file}: {binding.Path} is no ICommand");
            }
            // An element named after another file in Xaml/ is walked again from that file for each
            // use, with the type that is current at that point.
            if (File.Exists(Path.Combine(XamlDir, element.Name.LocalName + ".xaml")))
                Check(element.Name.LocalName + ".xaml", type);
            foreach (var child in element.Elements())
                Walk(child, type, file);
        }

        /// <summary>The path of a binding to the data context ("{Binding Path, ...}"), else null.</summary>
        private static string BindingPath(string value)
        {
            // "{Binding Items.Count, Mode=OneWay}" gives Items.Count and "{Binding Path=Name}"
            // gives Name; "{Binding}" has no path, does not match, and gives null.
            var match = Regex.Match(value ?? "", @"^\{Binding\s+(?:Path=)?([\w.]+)\s*[,}]");
            // Bindings to another source do not read the data context, so they give null even when
            // the path matched.
            return match.Success && !Regex.IsMatch(value, "RelativeSource|ElementName|Source=") ? match.Groups[1].Value : null;
        }

        /// <summary>The type of the path's last member, or Unknown where a member's type is not read here.</summary>
        private static string Resolve(string type, string path, string file)
        {
            // Each member's type becomes the type the next member is looked up on: for
            // Items.Count, Items is found on the view model and Count on the type of Items.
            foreach (var member in path.Split('.'))
            {
                // Generic arguments are cut off because the table keys have none, so "List`1<X>"
                // is looked up as "List`1".
                if (type == null || !Types.ContainsKey(type.Split('<')[0]))
                    return Unknown;
                var next = Member(type.Split('<')[0], member, true);
                // A type that is in the table but lacks the member fails the test, naming the
                // file, the type and the path.
                Assert.True(next != null, $"{file}: {type} holds no {member} ({path})");
                type = next;
            }
            return type;
        }

        /// <summary>
        /// A public property's type from the type, its bases and interfaces, or, for an interface,
        /// the classes that implement it (a binding reads the object the view model holds).
        /// </summary>
        private static string Member(string type, string name, bool implementers)
        {
            if (!Types.TryGetValue(type, out var t))
                return null;
            if (t.Properties.TryGetValue(name, out var found))
                return found;
            // Implementers of an interface are searched only at the top level; the nested calls
            // pass false, so from there only bases are followed.
            var others = implementers && t.IsInterface ? Types.Where(o => o.Value.Bases.Contains(type)).Select(o => o.Key) : Enumerable.Empty<string>();
            // Interfaces are tried before the base type because ReadTypes appends the base type
            // last; the first match wins.
            return t.Bases.Concat(others).Select(b => Member(b, name, false)).FirstOrDefault(m => m != null);
        }

        private static Dictionary<string, (bool, List<string>, Dictionary<string, string>)> ReadTypes()
        {
            var types = new Dictionary<string, (bool, List<string>, Dictionary<string, string>)>();
            var names = new TypeNames();
            // Every dll next to the tests is read, so view models from the host assemblies are
            // found as long as they are copied there.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                using (var pe = new PEReader(File.OpenRead(file)))
                {
                    var md = pe.GetMetadataReader();
                    foreach (var handle in md.TypeDefinitions)
                    {
                        var type = md.GetTypeDefinition(handle);
                        // Base names drop their generic arguments to match the table keys; a nil
                        // BaseType, as on interfaces, is skipped.
                        var bases = type.GetInterfaceImplementations().Select(i => md.GetInterfaceImplementation(i).Interface).Append(type.BaseType)
                            .Where(h => !h.IsNil).Select(h => names.Name(md, h).Split('<')[0]).ToList();
                        var properties = new Dictionary<string, string>();
                        foreach (var property in type.GetProperties().Select(md.GetPropertyDefinition))
                        {
                            var getter = property.GetAccessors().Getter;
                            // Only properties with a public getter are recorded, since a binding
                            // must read the value.
                            if (!getter.IsNil && (md.GetMethodDefinition(getter).Attributes & MethodAttributes.MemberAccessMask) == MethodAttributes.Public)
                                properties[md.GetString(property.Name)] = property.DecodeSignature(names, null).ReturnType;
                        }
                        // A dll read later that defines the same name replaces the entry from an
                        // earlier one.
                        types[names.GetTypeFromDefinition(md, handle, 0)] = ((type.Attributes & TypeAttributes.Interface) != 0, bases, properties);
                    }
                }
            }
            return types;
        }

        /// <summary>Type names as "Namespace.Name", generic ones as "Namespace.Name`1&lt;Argument&gt;".</summary>
        private class TypeNames : ISignatureTypeProvider<string, object>
        {
            /// <summary>
            /// Handles from interface lists and base types may be definitions, references or
            /// specifications such as generic instantiations, and each kind is turned into a name.
            /// </summary>
            public string Name(MetadataReader md, EntityHandle handle) =>
                handle.Kind == HandleKind.TypeDefinition ? GetTypeFromDefinition(md, (TypeDefinitionHandle)handle, 0)
                : handle.Kind == HandleKind.TypeReference ? GetTypeFromReference(md, (TypeReferenceHandle)handle, 0)
                : GetTypeFromSpecification(md, null, (TypeSpecificationHandle)handle, 0);
            public string GetTypeFromDefinition(MetadataReader md, TypeDefinitionHandle handle, byte kind) =>
                md.GetString(md.GetTypeDefinition(handle).Namespace) + "." + md.GetString(md.GetTypeDefinition(handle).Name);
            public string GetTypeFromReference(MetadataReader md, TypeReferenceHandle handle, byte kind) =>
                md.GetString(md.GetTypeReference(handle).Namespace) + "." + md.GetString(md.GetTypeReference(handle).Name);
            public string GetTypeFromSpecification(MetadataReader md, object context, TypeSpecificationHandle handle, byte kind) =>
                md.GetTypeSpecification(handle).DecodeSignature(this, context);
            /// <summary>
            /// A List&lt;string&gt; property becomes
            /// "System.Collections.Generic.List`1&lt;System.String&gt;".
            /// </summary>
            public string GetGenericInstantiation(string type, ImmutableArray<string> arguments) => type + "<" + string.Join(",", arguments) + ">";
            /// <summary>
            /// PrimitiveTypeCode names such as String and Int32 are the same as the System type
            /// names, so prefixing "System." yields the full name.
            /// </summary>
            public string GetPrimitiveType(PrimitiveTypeCode code) => "System." + code;
            public string GetSZArrayType(string element) => element + "[]";
            public string GetArrayType(string element, ArrayShape shape) => element + "[]";
            /// <summary>
            /// References, pointers and pinned types are reduced to their element type, and
            /// modifiers are dropped, so a binding sees the value's own type.
            /// </summary>
            public string GetByReferenceType(string element) => element;
            public string GetPointerType(string element) => element;
            public string GetPinnedType(string element) => element;
            public string GetModifiedType(string modifier, string type, bool required) => type;
            /// <summary>
            /// Function pointers and generic parameters give Unknown, so paths through them stop
            /// without failing.
            /// </summary>
            public string GetFunctionPointerType(MethodSignature<string> signature) => Unknown;
            public string GetGenericMethodParameter(object context, int index) => Unknown;
            public string GetGenericTypeParameter(object context, int index) => Unknown;
        }
    }
}
