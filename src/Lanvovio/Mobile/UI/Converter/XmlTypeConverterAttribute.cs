/*
 * Marks a property with a converter type that UIXmlParser instantiates to turn the attribute
 * string into the property's value.
 */
using System;

namespace Lanvovio.Mobile.UI.Converter {
	[AttributeUsage(AttributeTargets.Property,
		AllowMultiple = false, Inherited = true)]
	public sealed class XmlTypeConverterAttribute : Attribute {
		public Type Converter {
			get;
			private set;
		}

		public XmlTypeConverterAttribute(Type converter) {
			if(!typeof(IXmlTypeConverter).IsAssignableFrom(converter))
				throw new ArgumentException("Converter does not inherit from XmlTypeConverter");

			Converter = converter;
		}

		public IXmlTypeConverter CreateConverter() {
			// Each call creates a fresh converter instance.
			return (IXmlTypeConverter)Activator.CreateInstance(Converter);
		}
	}
}
