/*
 * Builds components from XML by reflection: each element whose name was registered via
 * RegisterType becomes an instance, its element children are built recursively, and it is attached
 * to the enclosing container, or as a behaviour if it derives from BehaviourBase. Attributes then
 * set matching properties through a converter, enum parsing, ParseHandlers or a UIContext lookup,
 * and component references not yet known wait in _WaitingQueue until the whole document is
 * processed.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml.XPath;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Lanvovio.Mobile.UI.Converter;

namespace Lanvovio.Mobile.UI {
	

	public class UIXmlParser {

		/// <summary>
		/// Component property whose named target was not yet in UIContext when read; ParseXml sets
		/// it after the whole tree exists.
		/// </summary>
		private class PendingReference {
			public PropertyInfo Property;
			public string AttributeValue;
			public object Target;
		}

		/// <summary>
		/// Each handler sets the property only when parsing succeeds, so a malformed number or bool
		/// leaves the property at its current value without an error. Numbers are read in the
		/// invariant culture, as Vector2Converter reads them.
		/// </summary>
		private static Dictionary<Type, ParseValueHandler> ParseHandlers = new Dictionary<Type, ParseValueHandler> {
			{typeof(string), (v, i, p) => p.SetValue(i, v, null)},
			{typeof(int), (v, i, p) => { int r; if(int.TryParse(v, out r)) p.SetValue(i, r, null); }},
			{typeof(short), (v, i, p) => { short r; if(short.TryParse(v, out r)) p.SetValue(i, r, null); }},
			{typeof(long), (v, i, p) => { long r; if(long.TryParse(v, out r)) p.SetValue(i, r, null); }},
			{typeof(uint), (v, i, p) => { uint r; if(uint.TryParse(v, out r)) p.SetValue(i, r, null); }},
			{typeof(ushort), (v, i, p) => { ushort r; if(ushort.TryParse(v, out r)) p.SetValue(i, r, null); }},
			{typeof(ulong), (v, i, p) => { ulong r; if(ulong.TryParse(v, out r)) p.SetValue(i, r, null); }},
			{typeof(float), (v, i, p) => { float r; if(float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r)) p.SetValue(i, r, null); }},
			{typeof(double), (v, i, p) => { double r; if(double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r)) p.SetValue(i, r, null); }},
			{typeof(bool), (v, i, p) => { bool r; if(bool.TryParse(v, out r)) p.SetValue(i, r, null); }},
		};

		private delegate void ParseValueHandler(string value, object instance, PropertyInfo property);

		private Dictionary<string, Type> _Types = new Dictionary<string, Type>();

		private Queue<PendingReference> _WaitingQueue = new Queue<PendingReference>();

		public void LoadXml(Stream stream, IContainer parent) {
			ParseXml(new XPathDocument(stream), parent);
		}

		/// <summary>
		/// XPathDocument reads this string as a URI or file path, not as XML text.
		/// </summary>
		public void LoadXml(string resource, IContainer parent) {
			ParseXml(new XPathDocument(resource), parent);
		}
			

		public void ParseXml(XPathDocument document, IContainer parent) {
			var navigator = document.CreateNavigator();

			navigator.MoveToRoot();
			// Moves to the document element, which is never instantiated itself; only its element
			// children are.
			navigator.MoveToFirstChild();

			ProcessChildren(navigator, parent);

			// Runs after the whole tree is built, so an attribute may name a component declared
			// later in the file; names still unknown are dropped, and setter errors are only
			// printed.
			while(_WaitingQueue.Count > 0) {

				var pendingReference = _WaitingQueue.Dequeue();

				try {
				if(UIContext.Instance.Contains(pendingReference.AttributeValue))
					pendingReference.Property.SetValue(pendingReference.Target, UIContext.Instance[pendingReference.AttributeValue], null);
				} catch(Exception e) {
					Console.WriteLine(e);
				}

			}



		}
		private void ProcessChildren(XPathNavigator node, IContainer parent) {
			
			foreach(XPathNavigator child in node.SelectChildren(XPathNodeType.Element)) {

				object instance = ProcessChild(child, parent);

				if(instance != null && parent != null) {
					parent.AddChild(instance);
				}



			}
		}

		/// <summary>
		/// Returns null when the element name has no registered type, and that element's subtree is
		/// skipped.
		/// </summary>
		private object ProcessChild(XPathNavigator child, IContainer parent) {
			var nodeName = child.Name;
			Type type;
			object instance = null;



			if(_Types.TryGetValue(nodeName, out type)) {
				// Prefers a constructor taking the name attribute, which is null when absent,
				// before a parameterless one.
				var ctor = type.GetConstructor(new Type[] { typeof(string) });

				if(ctor == null)
					ctor = type.GetConstructor(new Type[] {});

				if(ctor == null)
					throw new CoreException(string.Format("Missing default component-constructor ( ctor(String) ) on type \"{0}\"", type));

				string name = null;

				var nameAttribute = child.SelectSingleNode("./@name");

				if(nameAttribute != null) {
					name = nameAttribute.Value;
				}

				if(ctor.GetParameters().Length == 0) {
					instance = ctor.Invoke(new object[] {});
				} else {
					instance = ctor.Invoke(new [] { name });
				}

				var clone = child.Clone();

				// Rekursiv!
				ProcessChildren(clone, instance as IContainer);

				// A behaviour is attached only if the parent implements IBehaviourContainer;
				// otherwise it stays unattached.
				if(instance is BehaviourBase) {
					var container = parent as IBehaviourContainer;
					var behaviour = instance as BehaviourBase;

					if(container != null && behaviour != null)
						container.AddBehaviour(behaviour);

				} else if(parent != null) {
					parent.AddChild(instance);
				}

				if(child.MoveToFirstAttribute()) {
					do {
						var attributeName = child.Name;
						// Name überspringen
						if(attributeName == "name")
							continue;
						// Tries the exact attribute name, then one with an uppercase first letter,
						// e.g. width to Width; unmatched attributes are ignored.
						var targetProperty = type.GetProperty(attributeName);
						if(targetProperty == null)
							targetProperty = type.GetProperty(char.ToUpper(attributeName[0]) + attributeName.Substring(1));
						if(targetProperty != null) {
							var converterAttribute = (XmlTypeConverterAttribute[])targetProperty.GetCustomAttributes(typeof(XmlTypeConverterAttribute), true);
							// A declared converter takes precedence and is called without a format
							// provider.
							if(converterAttribute.Length > 0) {
								targetProperty.SetValue(instance, converterAttribute[0].CreateConverter().ConvertTo(child.Value), null);
							} else if(targetProperty.PropertyType.IsEnum) {
								try {
									// Enum names match case-insensitively; an unparsable value is
									// only logged, leaving the property unchanged.
									targetProperty.SetValue(instance, Enum.Parse(targetProperty.PropertyType, child.Value, true), null);
								}catch(Exception) {
									UnityEngine.Debug.Log("Cannot parse enum value '"+child.Value+"' for property '"+targetProperty.DeclaringType.Name+"."+targetProperty.Name+"'");
								}
							} else {
								ParseValueHandler handler;

								// Needs the exact property type, so types missing from
								// ParseHandlers, nullable ones included, fall through.
								if(ParseHandlers.TryGetValue(targetProperty.PropertyType, out handler)) {

									handler(child.Value, instance, targetProperty);

								} else if(typeof(IComponent).IsAssignableFrom(targetProperty.PropertyType)) {
									// Component-typed properties get the component registered
									// under that name, or are queued until ParseXml ends;
									// properties of other types are left unset.
									if(UIContext.Instance.Contains(child.Value)) {
										try {
											targetProperty.SetValue(instance, UIContext.Instance[child.Value], null);
										} catch(Exception e) {
											UnityEngine.Debug.LogError(e);
										}
									} else {
										_WaitingQueue.Enqueue(new UIXmlParser.PendingReference { 
											AttributeValue = child.Value, 
											Property = targetProperty,
											Target = instance
										});
									}
								}
							}
						}

					} while(child.MoveToNextAttribute());
				}
			}


			return instance;
		}

		/// <summary>
		/// Registering a type twice throws from the dictionary on its full name; a taken alias
		/// throws CoreException, keeping aliases added before it.
		/// </summary>
		public void RegisterType<T>(params string[] names) {
			var type = typeof(T);
			_Types.Add(type.FullName, type);
			foreach(var name in names) {
				if(_Types.ContainsKey(name))
					throw new CoreException(string.Format("Duplicated name \"{0}\" of type {1}", name, type ));

				_Types.Add(name, type);
			}
		}
	}
}
