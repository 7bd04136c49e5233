/*
 * A DataTable of string Name/Value rows with a shared global instance. It can copy rows from a
 * parent table, looks up values by linear scan, and saves and loads its rows as NAntProperty XML
 * elements.
 */
using System.Data;
using System.Xml;

namespace MelbeTra
{
	public class PropertiesTable : DataTable
	{
		/// <summary>
		/// Created by the static constructor; the setter can replace it for the whole process.
		/// </summary>
		private static PropertiesTable globalProperties;

		public static PropertiesTable GlobalProperties
		{
			get { return globalProperties;  }
			set { globalProperties = value; }
		}

		static PropertiesTable()
		{
			globalProperties = new PropertiesTable();
		}

		private void AddColumns()
		{
			Columns.Add( new DataColumn( "Name",  typeof(string) ) );
			Columns.Add( new DataColumn( "Value", typeof(string) ) );
		}

		public PropertiesTable()
		{
			AddColumns();
		}

		/// <summary>
		/// Copies the parent's rows in order; unlike the parameterless constructor, this one names
		/// the table "Properties".
		/// </summary>
		public PropertiesTable( PropertiesTable parentProperties ) : base( "Properties" )
		{
			AddColumns();
			if( parentProperties != null )
				foreach( DataRow row in parentProperties.Rows )
				{
					string name  = (string) row[ "Name"  ];
					string value = (string) row[ "Value" ];
					AddPropertyValue( name, value );
				}
		}



		/// <summary>
		/// Duplicate names are not rejected; GetPropertyValue returns the first row's value.
		/// </summary>
		public void AddPropertyValue( string name, string val )
		{
			Rows.Add( new object[] { name, val } );
		}

		public string GetPropertyValue( string name )
		{
			foreach( DataRow row in Rows )
				if( (string) row[ "Name" ] == name )
					return (string) row[ "Value" ];

			// A missing name yields "", which cannot be told apart from a property set to "".
			return "";
		}



		/// <summary>
		/// Appends one element per row without removing existing children of parent.
		/// </summary>
		public void Serialize( XmlDocument xmlDoc, XmlNode parent )
		{
			foreach( DataRow row in Rows )
			{
				XmlElement element = xmlDoc.CreateElement( "NAntProperty" );
				element.SetAttribute( "Name",  (string) row[ "Name"  ] );
				element.SetAttribute( "Value", (string) row[ "Value" ] );
				parent.AppendChild( element );
			}
		}

		public void Deserialize( XmlNode parent )
		{
			// Loading replaces all rows; XmlElement.GetAttribute returns "" for a missing
			// attribute, so incomplete elements still add a row.
			Rows.Clear();
			XmlNodeList resultPropertiesList = parent.SelectNodes( "NAntProperty" );

			foreach( XmlNode node in resultPropertiesList )
			{
				XmlElement element = (XmlElement) node;
				AddPropertyValue( element.GetAttribute( "Name" ), element.GetAttribute( "Value" ) );
			}
		}
	}
}
