using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class ApplicationPropsType {
	
	private int pubManagedField;
	
	private bool helpFieldField;
	
	private bool helpFieldFieldSpecified;
	
	private bool isDeployedField;
	
	private string dependentDefsField;
	
	private bool isHiddenField;
	
	private bool isHiddenFieldSpecified;
	
	private bool useLegacyHeaderFooterField;
	
	private bool useLegacyHeaderFooterFieldSpecified;
	
	private bool showMenusField;
	
	private bool showMenusFieldSpecified;
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public int pubManaged {
		get {
			return this.pubManagedField;
		}
		set {
			this.pubManagedField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool helpField {
		get {
			return this.helpFieldField;
		}
		set {
			this.helpFieldField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool helpFieldSpecified {
		get {
			return this.helpFieldFieldSpecified;
		}
		set {
			this.helpFieldFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool isDeployed {
		get {
			return this.isDeployedField;
		}
		set {
			this.isDeployedField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string dependentDefs {
		get {
			return this.dependentDefsField;
		}
		set {
			this.dependentDefsField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool isHidden {
		get {
			return this.isHiddenField;
		}
		set {
			this.isHiddenField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool isHiddenSpecified {
		get {
			return this.isHiddenFieldSpecified;
		}
		set {
			this.isHiddenFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool useLegacyHeaderFooter {
		get {
			return this.useLegacyHeaderFooterField;
		}
		set {
			this.useLegacyHeaderFooterField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool useLegacyHeaderFooterSpecified {
		get {
			return this.useLegacyHeaderFooterFieldSpecified;
		}
		set {
			this.useLegacyHeaderFooterFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool showMenus {
		get {
			return this.showMenusField;
		}
		set {
			this.showMenusField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool showMenusSpecified {
		get {
			return this.showMenusFieldSpecified;
		}
		set {
			this.showMenusFieldSpecified = value;
		}
	}
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class ObjectPropsType {
	
	private bool auditViewField;
	
	private bool auditViewFieldSpecified;
	
	private bool auditCreateField;
	
	private bool auditCreateFieldSpecified;
	
	private bool auditEditField;
	
	private bool auditEditFieldSpecified;
	
	private bool auditDeleteField;
	
	private bool auditDeleteFieldSpecified;
	
	private string dataSetNameField;
	
	private int defProcessField;
	
	private bool defProcessFieldSpecified;
	
	private string deleteFormulaField;
	
	private string editFormulaField;
	
	private bool enableReportsField;
	
	private bool enableReportsFieldSpecified;
	
	private bool googSynchField;
	
	private bool googSynchFieldSpecified;
	
	private bool isCloudField;
	
	private bool isCloudFieldSpecified;
	
	private bool isLegacyField;
	
	private bool isLegacyFieldSpecified;
	
	private bool isManagedField;
	
	private bool isManagedFieldSpecified;
	
	private bool isOpenEdgeField;
	
	private bool isOpenEdgeFieldSpecified;
	
	private bool isReadOnlyField;
	
	private bool isReadOnlyFieldSpecified;
	
	private string loginNameField;
	
	private string pkColumnField;
	
	private string queryInsertField;
	
	private string queryDeleteField;
	
	private string queryNewIDField;
	
	private string querySelectField;
	
	private string queryUpdateField;
	
	private bool requireUserCredsField;
	
	private bool requireUserCredsFieldSpecified;
	
	private string resourceURIField;
	
	private bool showTagsField;
	
	private bool showTagsFieldSpecified;
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool auditView {
		get {
			return this.auditViewField;
		}
		set {
			this.auditViewField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool auditViewSpecified {
		get {
			return this.auditViewFieldSpecified;
		}
		set {
			this.auditViewFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool auditCreate {
		get {
			return this.auditCreateField;
		}
		set {
			this.auditCreateField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool auditCreateSpecified {
		get {
			return this.auditCreateFieldSpecified;
		}
		set {
			this.auditCreateFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool auditEdit {
		get {
			return this.auditEditField;
		}
		set {
			this.auditEditField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool auditEditSpecified {
		get {
			return this.auditEditFieldSpecified;
		}
		set {
			this.auditEditFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool auditDelete {
		get {
			return this.auditDeleteField;
		}
		set {
			this.auditDeleteField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool auditDeleteSpecified {
		get {
			return this.auditDeleteFieldSpecified;
		}
		set {
			this.auditDeleteFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string dataSetName {
		get {
			return this.dataSetNameField;
		}
		set {
			this.dataSetNameField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public int defProcess {
		get {
			return this.defProcessField;
		}
		set {
			this.defProcessField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool defProcessSpecified {
		get {
			return this.defProcessFieldSpecified;
		}
		set {
			this.defProcessFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string deleteFormula {
		get {
			return this.deleteFormulaField;
		}
		set {
			this.deleteFormulaField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string editFormula {
		get {
			return this.editFormulaField;
		}
		set {
			this.editFormulaField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool enableReports {
		get {
			return this.enableReportsField;
		}
		set {
			this.enableReportsField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool enableReportsSpecified {
		get {
			return this.enableReportsFieldSpecified;
		}
		set {
			this.enableReportsFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool googSynch {
		get {
			return this.googSynchField;
		}
		set {
			this.googSynchField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool googSynchSpecified {
		get {
			return this.googSynchFieldSpecified;
		}
		set {
			this.googSynchFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool isCloud {
		get {
			return this.isCloudField;
		}
		set {
			this.isCloudField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool isCloudSpecified {
		get {
			return this.isCloudFieldSpecified;
		}
		set {
			this.isCloudFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool isLegacy {
		get {
			return this.isLegacyField;
		}
		set {
			this.isLegacyField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool isLegacySpecified {
		get {
			return this.isLegacyFieldSpecified;
		}
		set {
			this.isLegacyFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool isManaged {
		get {
			return this.isManagedField;
		}
		set {
			this.isManagedField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool isManagedSpecified {
		get {
			return this.isManagedFieldSpecified;
		}
		set {
			this.isManagedFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool isOpenEdge {
		get {
			return this.isOpenEdgeField;
		}
		set {
			this.isOpenEdgeField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool isOpenEdgeSpecified {
		get {
			return this.isOpenEdgeFieldSpecified;
		}
		set {
			this.isOpenEdgeFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool isReadOnly {
		get {
			return this.isReadOnlyField;
		}
		set {
			this.isReadOnlyField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool isReadOnlySpecified {
		get {
			return this.isReadOnlyFieldSpecified;
		}
		set {
			this.isReadOnlyFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string loginName {
		get {
			return this.loginNameField;
		}
		set {
			this.loginNameField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string pkColumn {
		get {
			return this.pkColumnField;
		}
		set {
			this.pkColumnField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string queryInsert {
		get {
			return this.queryInsertField;
		}
		set {
			this.queryInsertField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string queryDelete {
		get {
			return this.queryDeleteField;
		}
		set {
			this.queryDeleteField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string queryNewID {
		get {
			return this.queryNewIDField;
		}
		set {
			this.queryNewIDField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string querySelect {
		get {
			return this.querySelectField;
		}
		set {
			this.querySelectField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string queryUpdate {
		get {
			return this.queryUpdateField;
		}
		set {
			this.queryUpdateField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool requireUserCreds {
		get {
			return this.requireUserCredsField;
		}
		set {
			this.requireUserCredsField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool requireUserCredsSpecified {
		get {
			return this.requireUserCredsFieldSpecified;
		}
		set {
			this.requireUserCredsFieldSpecified = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public string resourceURI {
		get {
			return this.resourceURIField;
		}
		set {
			this.resourceURIField = value;
		}
	}
	
	[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
	public bool showTags {
		get {
			return this.showTagsField;
		}
		set {
			this.showTagsField = value;
		}
	}
	
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public bool showTagsSpecified {
		get {
			return this.showTagsFieldSpecified;
		}
		set {
			this.showTagsFieldSpecified = value;
		}
	}
}
