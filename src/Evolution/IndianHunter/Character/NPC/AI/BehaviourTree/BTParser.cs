/*
 * Builds a behaviour tree from XML. Each element name is looked up among the types registered with
 * RegisterType, that type is instantiated through reflection and filled from the element's
 * attributes, and its element children become its child nodes. LoadXml reads a TextAsset from
 * Resources into an XPathDocument and hands it to ParseXml, which recurses through ProcessChildren
 * and ProcessChild, gives each node it attaches the character, and returns the first node under
 * the top element. Attributes that name component references not yet in UIContext are queued and
 * retried once the whole tree exists. An unregistered element yields no node, and its whole
 * subtree is skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
  /// <summary>
  /// Holds per-instance state in _Types and _WaitingQueue, so types registered on one parser are
  /// not seen by another.
  /// </summary>
  internal class BTParser
  {

    public Node LoadXml(string resource, NpcCharacter character)
    {
      // The path is relative to a Resources folder. If nothing is found there, or the asset is not
      // a TextAsset, textAsset is null and reading its bytes throws NullReferenceException.
      var behaviourTreeSource = Resources.Load("BehaviourTrees/" + resource);
      XPathDocument document;
      var textAsset = behaviourTreeSource as TextAsset;
      using (var stream = new MemoryStream(textAsset.bytes))
      {
        var settings = new XmlReaderSettings();
        // With no resolver, external DTDs and entities referenced by the XML are not fetched.
        settings.XmlResolver = null;
        using (var reader = XmlReader.Create(stream, settings))
        {
          document = new XPathDocument(reader);
        }
      }
      return ParseXml(document, character);
    }

    public Node ParseXml(XPathDocument document, NpcCharacter character)
    {
      var nav = document.CreateNavigator();
      // MoveToFirstChild from the root lands on the document's first child node, normally the top
      // element. That element is never instantiated; only its element children are.
      nav.MoveToRoot();
      nav.MoveToFirstChild();
      // A throwaway holder node: top-level elements are attached to it, and only its first child
      // is returned.
      var treeRoot = new Node();
      treeRoot.Character = character;
      ProcessChildren(nav, treeRoot, character);

      // Runs after the entire tree is built, so references to components that entered UIContext
      // during construction can now resolve. Keys still absent are dropped without a message, and
      // SetValue failures are only written to the console.
      while (this._WaitingQueue.Count > 0)
      {
        var reference = this._WaitingQueue.Dequeue();
        try
        {
          if (UIContext.Instance.Contains(reference.AttributeValue))
            reference.Property.SetValue(reference.Target, UIContext.Instance[reference.AttributeValue], null);
        }
        catch (Exception ex)
        {
          Console.WriteLine(ex);
        }
      }

      // The first top-level element becomes the tree root. Further siblings are built but
      // discarded, and with no sibling at all this index throws ArgumentOutOfRangeException.
      return treeRoot.children[0];
    }

    /// <summary>
    /// Accepts any non-empty string; a null identifier throws NullReferenceException.
    /// </summary>
    internal static bool IsValidIdentifier(string BehaviourTreeIdentifier)
    {
      return BehaviourTreeIdentifier.Length > 0;
    }

    private void ProcessChildren(XPathNavigator node, Node parent, NpcCharacter character)
    {
      foreach (XPathNavigator childNav in node.SelectChildren(XPathNodeType.Element))
      {
        Node child = ProcessChild(childNav, parent, character);

        // A null child means the element was unregistered. A null parent means the enclosing
        // object is not a Node, and its built children are then discarded. The character is
        // assigned only after the child's own subtree and attributes are done.
        if (child != null && parent != null)
        {
          child.Character = character;
          parent.AddChild(child);
        }
      }
    }


    private Node ProcessChild(XPathNavigator child, Node parent, NpcCharacter character)
    {
      string typeName = child.Name;
      System.Type type;
      object newObj = null;

      // The lookup uses the exact, case-sensitive element name, which must match either a type's
      // full name or an alias given to RegisterType.
      if (this._Types.TryGetValue(typeName, out type))
      {
        // A ctor(string) is chosen over a parameterless one. A constructor such as Node(string
        // name = null) counts as ctor(string), so it receives the name attribute, or null when
        // there is none.
        var ctor = type.GetConstructor(new[] { typeof(string) });
        if (ctor == null)
          ctor = type.GetConstructor(new Type[0]);
        if (ctor == null)
          throw new CoreException(String.Format("Missing default component-constructor ( ctor(String) ) on type \"{0}\"", type));

        string name = null;
        var nameAttribute = child.SelectSingleNode("./@name");
        if (nameAttribute != null)
          name = nameAttribute.Value;

        if (ctor.GetParameters().Length == 0)
        {
          newObj = ctor.Invoke(new object[0]);
        }

        else
        {
          newObj = ctor.Invoke(new object[] { name });
        }

        // Children are built and attached before this node's own attributes are applied. The walk
        // uses a clone so that the attribute loop below can move child freely.
        XPathNavigator subnav = child.Clone();

        ProcessChildren(subnav, newObj as Node, character);

        // Inside this loop child points at the current attribute, so child.Name and child.Value
        // are that attribute's name and text. A continue jumps to the while test, so the next
        // attribute is still visited.
        if (child.MoveToFirstAttribute())
        {
          do
          {
            var attributeName = child.Name;
            if (attributeName == "name")
              continue;

            // GetProperty is case-sensitive: an attribute named speed first looks for a property
            // speed, then for Speed. Attributes that match no public property are ignored.
            PropertyInfo cprop = type.GetProperty(attributeName);
            if (cprop == null)
              cprop = type.GetProperty(char.ToUpper(attributeName[0]) + attributeName.Substring(1));


            if (cprop == null)
              continue;

            // Conversion order is: the property's own XmlTypeConverterAttribute (the first one
            // found), then enum parsing, then ParseHandlers by exact property type, then component
            // references. A property of any other type keeps its default.
            var converters = (XmlTypeConverterAttribute[])cprop.GetCustomAttributes(typeof(XmlTypeConverterAttribute), true);
            if (converters.Length > 0)
            {
              cprop.SetValue(newObj, converters[0].CreateConverter().ConvertTo(child.Value, null), null);
              continue;
            }

            if (cprop.PropertyType.IsEnum)
            {
              try
              {
                // Enum names match case-insensitively; a value that fails to parse is logged and
                // the property keeps its default.
                cprop.SetValue(newObj, Enum.Parse(cprop.PropertyType, child.Value, true), null);
              }
              catch (Exception)
              {
                Debug.Log("Cannot parse enum value '" + child.Value + "' for property '" + cprop.DeclaringType.Name + "." + cprop.Name + "'");
              }
              continue;
            }

            ParseValueHandler handler;
            // Worked example: speed="3" on a type with a float Speed property finds the Single
            // handler, which stores 3f. A value that fails TryParse leaves the property untouched,
            // with no message.
            if (ParseHandlers.TryGetValue(cprop.PropertyType, out handler))
            {
              handler(child.Value, newObj, cprop);
              continue;
            }


            // For component-typed properties the attribute text is used as a UIContext key rather
            // than as a literal value.
            if (typeof(IComponent).IsAssignableFrom(cprop.PropertyType))
            {
              // Is the target already in the UIContext
              if (UIContext.Instance.Contains(child.Value))
              {
                try
                {
                  cprop.SetValue(newObj, UIContext.Instance[child.Value], null);
                }
                catch (Exception ex)
                {
                  Debug.LogError(ex);
                }
              }
              // No.. Queue it for late references
              else
              {
                // Deferred to the end of ParseXml, where the same key is looked up again.
                _WaitingQueue.Enqueue(new PendingReference()
                {
                  AttributeValue = child.Value,
                  Property = cprop,
                  Target = newObj,
                });
              }
            }
          } while (child.MoveToNextAttribute());

        }
      }
      // A registered type that is not a Node makes this cast throw InvalidCastException; an
      // unregistered element returns null here.
      return (Node)newObj;
    }

    internal static Node ParseTree(string BehaviourTreeIdentifier, NpcCharacter character)
    {
      return null;
    }

    /// <summary>
    /// Registers T under its full name and under each alias, and all of them become valid element
    /// names. Registering the same type twice throws ArgumentException from Dictionary.Add, and an
    /// alias already in use throws CoreException. Entries added before a throw stay registered.
    /// </summary>
    public void RegisterType<T>(params string[] names)
    {
      Type type = typeof(T);
      _Types.Add(type.FullName, type);

      foreach (var name in names)
      {

        if (_Types.ContainsKey(name))
          throw new CoreException(String.Format("Duplicated name \"{0}\" of type {1}", name, type));

        _Types.Add(name, type);
      }
    }

    /// <summary>
    /// Uses the same test as IsValidIdentifier: any non-empty string counts as valid.
    /// </summary>
    internal static bool IsValidTree(string BehaviourTreeIdentifier)
    {
      return BehaviourTreeIdentifier.Length > 0;
    }

    private Dictionary<string, System.Type> _Types = new Dictionary<string, Type>();

    /// <summary>
    /// Filled while the tree is built and drained completely by ParseXml before it returns.
    /// </summary>
    private Queue<PendingReference> _WaitingQueue = new Queue<PendingReference>();

    private class PendingReference
    {
      public PropertyInfo Property;

      public string AttributeValue;

      public object Target;
    }

    /// <summary>
    /// Receives the attribute text, the object being built and the property to set.
    /// </summary>
    private delegate void ParseValueHandler(string value, object instance, PropertyInfo property);

    /// <summary>
    /// Ten handlers keyed by exact property type, so a nullable or other type falls through to the
    /// component check. Numeric parsing uses the current culture.
    /// </summary>
    private static Dictionary<Type, ParseValueHandler> ParseHandlers = new Dictionary<Type, ParseValueHandler>
		{
			
			{
				typeof(string), ( v, i, p ) => p.SetValue(i, v, null)
			},
			{
				typeof(Int32), ( v, i, p ) => { int result; if (int.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(Int16), ( v, i, p ) => { Int16 result; if (Int16.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(Int64), ( v, i, p ) => { Int64 result; if (Int64.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(UInt32), ( v, i, p ) => { UInt32 result; if (UInt32.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(UInt16), ( v, i, p ) => { UInt16 result; if (UInt16.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(UInt64), ( v, i, p ) => { UInt64 result; if (UInt64.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(Single), ( v, i, p ) => { Single result; if (Single.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(Double), ( v, i, p ) => { Double result; if (Double.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
			{
				typeof(Boolean), ( v, i, p ) => { Boolean result; if (Boolean.TryParse(v, out result)) p.SetValue(i, result, null); }
			},
		};

  }
}
