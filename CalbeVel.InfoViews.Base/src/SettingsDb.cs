/*
 * Keeps view settings in an XML document as a tree of SettingNode elements, each identified by a
 * Key attribute and holding named value elements. Values are stored as text with a Type attribute
 * naming their .NET type, and are converted back through a fixed table of converters. A database
 * is filled by either LoadFrom or SetEmpty before Root is used. SaveTo writes a pruned copy that
 * leaves out setting nodes holding nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.ComponentModel;

namespace CalbeVel.InfoViews.Base {
	class SettingsDbNode : ISettingsDbNode {
		XmlElement element;

		/// <summary>
		/// Keyed by the short type name, e.g. "Int32". A value of any other type cannot be stored
		/// or read back, because the lookup throws KeyNotFoundException.
		/// </summary>
		static readonly Dictionary<string, TypeConverter> typeConverters;
		static SettingsDbNode() {
			typeConverters = new Dictionary<string, TypeConverter>();
			typeConverters.Add( typeof( string ).Name, new StringConverter() );
			typeConverters.Add( typeof( short ).Name, new Int16Converter() );
			typeConverters.Add( typeof( int ).Name, new Int32Converter() );
			typeConverters.Add( typeof( long ).Name, new Int64Converter() );
			typeConverters.Add( typeof( double ).Name, new DoubleConverter() );
			typeConverters.Add( typeof( bool ).Name, new BooleanConverter() );
			typeConverters.Add( typeof( DateTime ).Name, new DateTimeConverter() );
		}

		public SettingsDbNode( XmlElement element ) {
			this.element = element;
		}

		/// <summary>
		/// Returns the first child with a matching Key, or creates and appends one. Opening a node
		/// therefore always succeeds and may add empty nodes to the document.
		/// </summary>
		public ISettingsDbNode OpenChildNode( string childName ) {
			XmlElement childElement = null;
			foreach( XmlElement candidate in element.SelectNodes( "SettingNode" ) ) {
				if( candidate.GetAttribute( "Key" ) == childName ) {
					childElement = candidate;
					break;
				}
			}
			if( childElement == null ) {
				childElement = element.OwnerDocument.CreateElement( "SettingNode" );
				XmlAttribute keyAttribute = childElement.OwnerDocument.CreateAttribute( "Key" );
				keyAttribute.Value = childName;
				childElement.Attributes.Append( keyAttribute );
				this.element.AppendChild( childElement );
			}

			return new SettingsDbNode( childElement );
		}
		
		public bool TryGetValue( string fieldName, out object value ) {
			// fieldName is used as an XPath expression relative to this node.
			XmlElement fieldElement = (XmlElement)element.SelectSingleNode( fieldName );
			if( fieldElement == null ) {
				value = null;
				return false;
			}

			XmlAttribute typeAttribute = (XmlAttribute)fieldElement.SelectSingleNode( "@Type" );
			// A value without a Type attribute is returned as its raw text.
			if( typeAttribute == null )
				value = fieldElement.InnerText;
			else {
				TypeConverter converter = typeConverters[ typeAttribute.Value ];
				value = converter.ConvertFromString( fieldElement.InnerText );
			}
			return true;
		}

		public void SetValue( string fieldName, object value ) {
			XmlElement fieldElement = (XmlElement)element.SelectSingleNode( fieldName );
			if( fieldElement == null ) {
				fieldElement = element.OwnerDocument.CreateElement( fieldName );
				this.element.AppendChild( fieldElement );
			}

			XmlAttribute typeAttribute = (XmlAttribute)fieldElement.SelectSingleNode( "@Type" );
			if( typeAttribute == null ) {
				typeAttribute = fieldElement.OwnerDocument.CreateAttribute( "Type" );
				fieldElement.Attributes.Append( typeAttribute );
			}
			// value must not be null, because its type name chooses the converter. For example, an
			// int is stored as Type="Int32" with its text from Int32Converter.
			typeAttribute.Value = value.GetType().Name;

			TypeConverter converter = typeConverters[ typeAttribute.Value ];
			fieldElement.InnerText = converter.ConvertToString( value );

			XmlAttribute modifiedAttribute = (XmlAttribute)fieldElement.SelectSingleNode( "@Modified" );
			if( modifiedAttribute == null ) {
				modifiedAttribute = fieldElement.OwnerDocument.CreateAttribute( "Modified" );
				fieldElement.Attributes.Append( modifiedAttribute );
			}
			// Records the local time of the last write in the current culture's default format.
			modifiedAttribute.Value = DateTime.Now.ToString();
		}

		public void DeleteValue( string fieldName ) {
			XmlElement fieldElement = (XmlElement)element.SelectSingleNode( fieldName );
			if( fieldElement != null )
				this.element.RemoveChild( fieldElement );
		}
	}

	public class SettingsDb {
		XmlDocument document;
		SettingsDbNode root;

		public SettingsDb() {
			this.document = new XmlDocument();
			// No external resources are resolved while loading.
			this.document.XmlResolver = null;
		}

		public ISettingsDbNode Root { get { return root; } }

		public bool LoadFrom( string filePath ) {
			XmlElement rootElement = null;
			try {
				this.document.Load( filePath );
				rootElement = this.document.DocumentElement;
			}
			catch( DirectoryNotFoundException ) {
			}
			catch( FileNotFoundException ) {
			}

			// A missing file or folder returns false without touching Root.
			if( rootElement == null )
				return false; //Not setted yet; assuming none

			XmlAttribute versionAttribute =(XmlAttribute) rootElement.SelectSingleNode( "@Ver" );
			if( versionAttribute.Value != "1.0" )
				throw new NotSupportedException( String.Format( "Settings file version '{0}' is not supported", versionAttribute.Value ) );

			root = new SettingsDbNode( rootElement );
			return true;
		}

		public void SetEmpty() {
			document.LoadXml( "<?xml version='1.0'?><Settings Ver='1.0'/>" );
			root = new SettingsDbNode( document.DocumentElement );
		}

		public void SaveTo( string filePath ) {
			// Pruning happens on a clone, so empty nodes already handed out by OpenChildNode stay
			// attached in memory.
			XmlDocument shapedDoc = (XmlDocument)document.Clone();
			RecursiveShapeElements( shapedDoc.DocumentElement );

			Directory.CreateDirectory( Path.GetDirectoryName( filePath ) );

			shapedDoc.Save( filePath );
		}

		/// <summary>
		/// Drops each SettingNode child whose subtree, after its own pruning, has no child nodes;
		/// attributes such as Key do not count. For example, a node holding only an empty child
		/// node first loses that child and is then dropped by its own parent. SaveTo ignores the
		/// return value for the document element, so that element is never removed.
		/// </summary>
		private static bool RecursiveShapeElements( XmlElement root ) {
			// The children are listed before any is removed, as removing one would end the
			// selection's walk.
			foreach( XmlElement childNode in root.SelectNodes( "SettingNode" ).Cast<XmlElement>().ToList() ) {
				if( !RecursiveShapeElements( childNode ) )
					root.RemoveChild( childNode );
			}
			return root.ChildNodes.Count > 0;
		}

		public static string DefaultAppDataPath {
			get {
				String dataRoot = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
				// Resolves to the application data folder, then a folder named after the entry
				// assembly, then ViewSettings.xml.
				dataRoot = Path.Combine( dataRoot, System.Reflection.Assembly.GetEntryAssembly().GetName().Name );
				dataRoot = Path.Combine( dataRoot, "ViewSettings.xml" );
				return dataRoot;
			}
		}

		public static string DefaultCommonPath {
			get {
				// The folder of the program's own file.
				String dataRoot = Path.GetDirectoryName( System.Reflection.Assembly.GetEntryAssembly().Location );
				dataRoot = Path.Combine( dataRoot, "ViewSettings.xml" );
				return dataRoot;
			}
		}
	}
}
