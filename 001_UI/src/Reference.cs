#pragma warning disable 1591

using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Xml.Serialization;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="TC2WebServiceSoap", Namespace="http://tempuri.org/")]
public partial class TC2WebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    public TC2WebService(string url) {
        this.Url = url;
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetConfigurations", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public CMS_CONFIG[] GetConfigurations(string sessionId) {
        object[] results = this.Invoke("GetConfigurations", new object[] {
                    sessionId});
        return ((CMS_CONFIG[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddConfiguration", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void AddConfiguration(string sessionId, CMS_CONFIG config) {
        this.Invoke("AddConfiguration", new object[] {
                    sessionId,
                    config});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateConfiguration", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void UpdateConfiguration(string sessionId, CMS_CONFIG config) {
        this.Invoke("UpdateConfiguration", new object[] {
                    sessionId,
                    config});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DeleteConfiguration", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void DeleteConfiguration(string sessionId, CMS_CONFIG config) {
        this.Invoke("DeleteConfiguration", new object[] {
                    sessionId,
                    config});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetConfigurationItems", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public CMS_CONFIGITEM[] GetConfigurationItems(string sessionId, string configGuid) {
        object[] results = this.Invoke("GetConfigurationItems", new object[] {
                    sessionId,
                    configGuid});
        return ((CMS_CONFIGITEM[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddConfigurationItem", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void AddConfigurationItem(string sessionId, CMS_CONFIGITEM item) {
        this.Invoke("AddConfigurationItem", new object[] {
                    sessionId,
                    item});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateConfigurationItem", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void UpdateConfigurationItem(string sessionId, CMS_CONFIGITEM item) {
        this.Invoke("UpdateConfigurationItem", new object[] {
                    sessionId,
                    item});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DeleteConfigurationItem", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void DeleteConfigurationItem(string sessionId, CMS_CONFIGITEM item) {
        this.Invoke("DeleteConfigurationItem", new object[] {
                    sessionId,
                    item});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetConfigurationRoles", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public CMS_CONFIGROLE[] GetConfigurationRoles(string sessionId, string configGuid) {
        object[] results = this.Invoke("GetConfigurationRoles", new object[] {
                    sessionId,
                    configGuid});
        return ((CMS_CONFIGROLE[])(results[0]));
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddConfigurationRole", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void AddConfigurationRole(string sessionId, CMS_CONFIGROLE role) {
        this.Invoke("AddConfigurationRole", new object[] {
                    sessionId,
                    role});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DeleteConfigurationRole", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void DeleteConfigurationRole(string sessionId, CMS_CONFIGROLE role) {
        this.Invoke("DeleteConfigurationRole", new object[] {
                    sessionId,
                    role});
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetWarningsForConfiguration", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string[] GetWarningsForConfiguration(string sessionId, string configGuid) {
        object[] results = this.Invoke("GetWarningsForConfiguration", new object[] {
                    sessionId,
                    configGuid});
        return ((string[])(results[0]));
    }
}


[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class UserInfo {
    
    private string sessionIdField;
    
    private bool isAdministratorField;
    
    private string fullNameField;
    
    public string SessionId {
        get {
            return this.sessionIdField;
        }
        set {
            this.sessionIdField = value;
        }
    }
    
    public bool IsAdministrator {
        get {
            return this.isAdministratorField;
        }
        set {
            this.isAdministratorField = value;
        }
    }
    
    public string FullName {
        get {
            return this.fullNameField;
        }
        set {
            this.fullNameField = value;
        }
    }
}


[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class CMS_CONFIGROLE {
    
    private string gUIDField;
    
    private string cONFIGGUIDField;
    
    private string rOLEGUIDField;
    
    public string GUID {
        get {
            return this.gUIDField;
        }
        set {
            this.gUIDField = value;
        }
    }
    
    public string CONFIGGUID {
        get {
            return this.cONFIGGUIDField;
        }
        set {
            this.cONFIGGUIDField = value;
        }
    }
    
    public string ROLEGUID {
        get {
            return this.rOLEGUIDField;
        }
        set {
            this.rOLEGUIDField = value;
        }
    }
}


[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class CMS_CONFIGITEMATTRIBUTE {
    
    private string gUIDField;
    
    private string cONFIGITEMGUIDField;
    
    private string nAMEField;
    
    private string aTTRVALUEField;
    
    public string GUID {
        get {
            return this.gUIDField;
        }
        set {
            this.gUIDField = value;
        }
    }
    
    public string CONFIGITEMGUID {
        get {
            return this.cONFIGITEMGUIDField;
        }
        set {
            this.cONFIGITEMGUIDField = value;
        }
    }
    
    public string NAME {
        get {
            return this.nAMEField;
        }
        set {
            this.nAMEField = value;
        }
    }
    
    public string ATTRVALUE {
        get {
            return this.aTTRVALUEField;
        }
        set {
            this.aTTRVALUEField = value;
        }
    }
}


[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class CMS_CONFIGITEM {
    
    private string gUIDField;
    
    private string cONFIGGUIDField;
    
    private string iTEMTYPEField;
    
    private string vAULTREVISIONGUIDField;
    
    private string vAULTREVISIONHRIDField;
    
    private string dESCRIPTIONField;
    
    private CMS_CONFIGITEMATTRIBUTE[] attributesField;
    
    public string GUID {
        get {
            return this.gUIDField;
        }
        set {
            this.gUIDField = value;
        }
    }
    
    public string CONFIGGUID {
        get {
            return this.cONFIGGUIDField;
        }
        set {
            this.cONFIGGUIDField = value;
        }
    }
    
    public string ITEMTYPE {
        get {
            return this.iTEMTYPEField;
        }
        set {
            this.iTEMTYPEField = value;
        }
    }
    
    public string VAULTREVISIONGUID {
        get {
            return this.vAULTREVISIONGUIDField;
        }
        set {
            this.vAULTREVISIONGUIDField = value;
        }
    }
    
    public string VAULTREVISIONHRID {
        get {
            return this.vAULTREVISIONHRIDField;
        }
        set {
            this.vAULTREVISIONHRIDField = value;
        }
    }
    
    public string DESCRIPTION {
        get {
            return this.dESCRIPTIONField;
        }
        set {
            this.dESCRIPTIONField = value;
        }
    }
    
    public CMS_CONFIGITEMATTRIBUTE[] Attributes {
        get {
            return this.attributesField;
        }
        set {
            this.attributesField = value;
        }
    }
}


[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public partial class CMS_CONFIG {
    
    private string gUIDField;
    
    private string hRIDField;
    
    private System.DateTime cREATEDATField;
    
    private string cREATEDBYGUIDField;
    
    private System.DateTime lASTMODIFIEDATField;
    
    private string lASTMODIFIEDBYGUIDField;
    
    private string dESCRIPTIONField;
    
    public string GUID {
        get {
            return this.gUIDField;
        }
        set {
            this.gUIDField = value;
        }
    }
    
    public string HRID {
        get {
            return this.hRIDField;
        }
        set {
            this.hRIDField = value;
        }
    }
    
    public System.DateTime CREATEDAT {
        get {
            return this.cREATEDATField;
        }
        set {
            this.cREATEDATField = value;
        }
    }
    
    public string CREATEDBYGUID {
        get {
            return this.cREATEDBYGUIDField;
        }
        set {
            this.cREATEDBYGUIDField = value;
        }
    }
    
    public System.DateTime LASTMODIFIEDAT {
        get {
            return this.lASTMODIFIEDATField;
        }
        set {
            this.lASTMODIFIEDATField = value;
        }
    }
    
    public string LASTMODIFIEDBYGUID {
        get {
            return this.lASTMODIFIEDBYGUIDField;
        }
        set {
            this.lASTMODIFIEDBYGUIDField = value;
        }
    }
    
    public string DESCRIPTION {
        get {
            return this.dESCRIPTIONField;
        }
        set {
            this.dESCRIPTIONField = value;
        }
    }
}

#pragma warning restore 1591
