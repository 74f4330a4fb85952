using System.Xml.Serialization;

// 
// Il codice sorgente è stato generato automaticamente da xsd, Version=4.0.30319.233.
// 

namespace Installer
{
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class Component : Installer.EntityBase<Component>
{
    
    private string descriptionField;
    
    private string relPathField;
    
    private string exeNameField;

    public Component()
    {
        this.descriptionField = string.Empty;
        this.relPathField = string.Empty;
        this.exeNameField = string.Empty;
    }
    
    public string Description
    {
        get
        {
            return this.descriptionField;
        }
        set
        {
            this.descriptionField = value;
        }
    }
    
    public string RelPath
    {
        get
        {
            return this.relPathField;
        }
        set
        {
            this.relPathField = value;
        }
    }
    
    public string ExeName
    {
        get
        {
            return this.exeNameField;
        }
        set
        {
            this.exeNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class Setup : Installer.EntityBase<Setup> {
    
    private string registryInfoField;
    
    private string descriptionField;
    
    private string relPathField;
    
    private string setupPrefixField;
    
    private string setupExtField;
    
    private string prefixBackupDirNameField;
    
    private System.Collections.Generic.List<string> backupDirsField;
    
    private System.Collections.Generic.List<string> deleteDirsField;

    public Setup() {
        this.registryInfoField = string.Empty;
        this.descriptionField = string.Empty;
        this.relPathField = string.Empty;
        this.prefixBackupDirNameField = string.Empty;
        this.backupDirsField = new System.Collections.Generic.List<string>();
        this.deleteDirsField = new System.Collections.Generic.List<string>();
    }
    
    public string RegistryInfo {
        get {
            return this.registryInfoField;
        }
        set {
            this.registryInfoField = value;
        }
    }
    
    public string Description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    public string RelPath {
        get {
            return this.relPathField;
        }
        set {
            this.relPathField = value;
        }
    }
    
    public string SetupPrefix {
        get {
            return this.setupPrefixField;
        }
        set {
            this.setupPrefixField = value;
        }
    }
    
    public string SetupExt {
        get {
            return this.setupExtField;
        }
        set {
            this.setupExtField = value;
        }
    }
    
    public string PrefixBackupDirName {
        get {
            return this.prefixBackupDirNameField;
        }
        set {
            this.prefixBackupDirNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayAttribute()]
    [System.Xml.Serialization.XmlArrayItemAttribute("RelPath", IsNullable=true)]
    public System.Collections.Generic.List<string> BackupDirs {
        get {
            return this.backupDirsField;
        }
        set {
            this.backupDirsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayAttribute()]
    [System.Xml.Serialization.XmlArrayItemAttribute("RelPath", IsNullable=true)]
    public System.Collections.Generic.List<string> DeleteDirs {
        get {
            return this.deleteDirsField;
        }
        set {
            this.deleteDirsField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class InstallerConfig : Installer.EntityBase<InstallerConfig> {
    
    private string installerNameField;
    
    private System.Collections.Generic.List<Component> thirdPartsComponentsField;
    
    private System.Collections.Generic.List<Setup> platformSetupsField;

    public InstallerConfig() {
        this.installerNameField = string.Empty;
        this.thirdPartsComponentsField = new System.Collections.Generic.List<Component>();
        this.platformSetupsField = new System.Collections.Generic.List<Setup>();
    }
    
    public string InstallerName {
        get {
            return this.installerNameField;
        }
        set {
            this.installerNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Component", IsNullable=false)]
    public System.Collections.Generic.List<Component> ThirdPartsComponents {
        get {
            return this.thirdPartsComponentsField;
        }
        set {
            this.thirdPartsComponentsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Setup", IsNullable=false)]
    public System.Collections.Generic.List<Setup> PlatformSetups {
        get {
            return this.platformSetupsField;
        }
        set {
            this.platformSetupsField = value;
        }
    }
}

}
