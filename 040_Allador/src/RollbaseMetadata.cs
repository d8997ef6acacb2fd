using System;
using System.Xml.Serialization;

/// <summary>
/// An object definition of the platform (getObjectDef): the object's integration name, its field
/// definitions and its properties. Read with XmlSerializer from the API's XML and kept in the
/// metadata cache with DataContractSerializer.
/// </summary>
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlRootAttribute("DataObjectDef", Namespace = "", IsNullable = false)]
public class DataObjectDefType {

	private string objDefNameField;

	private DataFieldDefsTypeDataFieldDef[] dataFieldDefsField;

	private ObjectPropsType propsField;

	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string objDefName {
		get { return this.objDefNameField; }
		set { this.objDefNameField = value; }
	}

	[System.Xml.Serialization.XmlArrayAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	[System.Xml.Serialization.XmlArrayItemAttribute("DataFieldDef", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
	public DataFieldDefsTypeDataFieldDef[] DataFieldDefs {
		get { return this.dataFieldDefsField; }
		set { this.dataFieldDefsField = value; }
	}

	[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public ObjectPropsType Props {
		get { return this.propsField; }
		set { this.propsField = value; }
	}
}

/// <summary>A field definition of an object definition.</summary>
[System.SerializableAttribute()]
public class DataFieldDefsTypeDataFieldDef {

	private string fieldNameField;
	private string dataNameField;
	private string uiClassField;
	private bool isRequiredField;
	private bool isReadOnlyField;
	private string columnNameField;
	private string groupNameField;

	/// <summary>The integration name of the field.</summary>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string fieldName {
		get { return this.fieldNameField; }
		set { this.fieldNameField = value; }
	}

	/// <summary>The data type of the field (FieldString, FieldLong, FieldFile, ...).</summary>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string dataName {
		get { return this.dataNameField; }
		set { this.dataNameField = value; }
	}

	/// <summary>The field's control class (SelectList, Relationship, UserLink, ...).</summary>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string uiClass {
		get { return this.uiClassField; }
		set { this.uiClassField = value; }
	}

	[System.Xml.Serialization.XmlAttributeAttribute()]
	public bool isRequired {
		get { return this.isRequiredField; }
		set { this.isRequiredField = value; }
	}

	[System.Xml.Serialization.XmlAttributeAttribute()]
	public bool isReadOnly {
		get { return this.isReadOnlyField; }
		set { this.isReadOnlyField = value; }
	}

	[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string columnName {
		get { return this.columnNameField; }
		set { this.columnNameField = value; }
	}

	[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string groupName {
		get { return this.groupNameField; }
		set { this.groupNameField = value; }
	}
}
