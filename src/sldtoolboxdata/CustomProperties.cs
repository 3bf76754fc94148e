using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace sldtoolboxdata
{
    /// <summary>
    /// One allowed value of a custom property; a disabled value makes no configuration.
    /// </summary>
    public class CustomPropertyValue : INotifyPropertyChanged
    {
        private string iValue;
        private bool iEnabled = true;
        private bool iPopupOpen;
        private SwMaterialsCollection iMaterials;
        internal CustomPropertyDefinition iDefinition;

        public event PropertyChangedEventHandler PropertyChanged;

        internal CustomPropertyValue(CustomPropertyDefinition definition, string sValue, bool bEnabled)
        {
            iDefinition = definition;
            iValue = sValue;
            iEnabled = bEnabled;
        }

        private void Changed(string sName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sName));
            }
        }

        public string Value
        {
            get { return iValue; }
            set { iValue = value ?? ""; Changed("Value"); iDefinition.CheckAddEmptyValue(); }
        }

        public bool Enabled
        {
            get { return iEnabled; }
            set
            {
                iEnabled = value;
                Changed("Enabled");
                if (iDefinition.iRoot != null)
                {
                    iDefinition.iRoot.DefinitionValueChanged(iDefinition);
                }
            }
        }

        public bool Deleted { get; internal set; }

        /// <summary>
        /// False for the last enabled value, which must stay enabled.
        /// </summary>
        public bool CanDisable
        {
            get { return iDefinition.Values.Any(v => v != this && v.Enabled && !v.Deleted); }
        }

        public SwMaterialsCollection Materials
        {
            get { return iMaterials; }
            set { iMaterials = value; Changed("Materials"); }
        }

        public bool PopupOpen
        {
            get { return iPopupOpen; }
            set { iPopupOpen = value; Changed("PopupOpen"); }
        }
    }

    /// <summary>
    /// The material names of the material file, offered for a material property's value.
    /// </summary>
    public class SwMaterialsCollection : List<string>
    {
        /// <summary>
        /// Reads the name attribute of each "material" element of sMaterialFile; a missing file
        /// gives none.
        /// </summary>
        public SwMaterialsCollection(string sMaterialFile, CustomPropertyValue value)
        {
            if (File.Exists(sMaterialFile))
            {
                foreach (XElement material in XDocument.Load(sMaterialFile).Descendants().Where(e => string.Compare(e.Name.LocalName, "material", true) == 0))
                {
                    if (material.Attribute("name") != null)
                    {
                        Add(material.Attribute("name").Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A custom property defined on the library root. A text or double property is typed in per
    /// configuration, or with NewCfgPerValue makes a configuration per enabled value; a note is
    /// free text. The edit window works on a Clone, which the root then takes over.
    /// </summary>
    public class CustomPropertyDefinition : INotifyPropertyChanged
    {
        private string iName = "";
        private bool iIsMaterial;
        private bool iAddEmptyValue;
        internal CustomPropertyDefinition iOriginal;
        internal RootToolboxDirectory iRoot;

        public event PropertyChangedEventHandler PropertyChanged;

        public CustomPropertyDefinition()
        {
            New = true;
            ShowInPropMgr = true;
            Values = new ObservableCollection<CustomPropertyValue>();
        }

        public string Name
        {
            get { return iName; }
            set { iName = value ?? ""; Changed("Name"); }
        }

        public CustomPropertyType Type { get; set; }
        public bool NewCfgPerValue { get; set; }
        public bool AddAsCfgProperty { get; set; }
        public bool ShowInPropMgr { get; set; }

        public bool IsMaterial
        {
            get { return iIsMaterial; }
            set { iIsMaterial = value; Changed("IsMaterial"); }
        }

        /// <summary>
        /// True until the definition is saved.
        /// </summary>
        public bool New { get; internal set; }

        public ObservableCollection<CustomPropertyValue> Values { get; private set; }

        private void Changed(string sName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sName));
            }
        }

        /// <summary>
        /// While set, the values end in an empty one for the edit window to fill; clearing it
        /// drops the values left empty.
        /// </summary>
        public bool AddEmptyValue
        {
            set
            {
                iAddEmptyValue = value;
                if (value)
                {
                    CheckAddEmptyValue();
                }
                else
                {
                    foreach (CustomPropertyValue one in Values.Where(v => v.Value.Trim().Length == 0).ToList())
                    {
                        Values.Remove(one);
                    }
                }
            }
        }

        /// <summary>
        /// While AddEmptyValue is set, an empty value follows once none is left empty.
        /// </summary>
        internal void CheckAddEmptyValue()
        {
            if (iAddEmptyValue && !Values.Any(v => !v.Deleted && v.Value.Length == 0))
            {
                Values.Add(new CustomPropertyValue(this, "", true));
            }
        }

        internal void AddValue(string sValue, bool bEnabled)
        {
            Values.Add(new CustomPropertyValue(this, sValue, bEnabled));
        }

        public void RemoveCustomPropertyValue(CustomPropertyValue value)
        {
            value.Deleted = true;
        }

        public CustomPropertyDefinition Clone()
        {
            CustomPropertyDefinition copy = new CustomPropertyDefinition();
            copy.CopyFrom(this);
            copy.New = New;
            copy.iOriginal = this;
            return copy;
        }

        /// <summary>
        /// Takes over the name, type, flags and values (less those deleted) of other.
        /// </summary>
        internal void CopyFrom(CustomPropertyDefinition other)
        {
            Name = other.Name;
            Type = other.Type;
            NewCfgPerValue = other.NewCfgPerValue;
            AddAsCfgProperty = other.AddAsCfgProperty;
            ShowInPropMgr = other.ShowInPropMgr;
            IsMaterial = other.IsMaterial;
            Values.Clear();
            foreach (CustomPropertyValue value in other.Values.Where(v => !v.Deleted))
            {
                AddValue(value.Value, value.Enabled);
            }
        }

        private string Signature()
        {
            return string.Join("\n", new object[] { Name, Type, NewCfgPerValue, AddAsCfgProperty, ShowInPropMgr, IsMaterial }.Concat(
                Values.Where(v => !v.Deleted && v.Value.Trim().Length > 0).Select(v => (object)((v.Enabled ? "1" : "0") + v.Value))));
        }

        /// <summary>
        /// 0 when other has the same name, type, flags and values, else their order by those.
        /// </summary>
        public int CompareTo(CustomPropertyDefinition other)
        {
            return string.CompareOrdinal(Signature(), other.Signature());
        }

        /// <summary>
        /// The name must be given and hold no \ / : * ? " &lt; &gt; |; a material, a property with
        /// a configuration per value and a measurement unit need values, none of them blank (an
        /// empty one left last for the edit window aside) or given twice.
        /// </summary>
        public ErrorEnums IsValid()
        {
            if (Name.Trim().Length == 0)
                return ErrorEnums.errEmptyCustomPropertyNamePath;
            if (Name.IndexOfAny("\\/:*?\"<>|".ToCharArray()) >= 0)
                return ErrorEnums.errInvalidCustomPropertyName;
            List<CustomPropertyValue> values = Values.Where(v => !v.Deleted).ToList();
            if (values.Count > 0 && values[values.Count - 1].Value.Trim().Length == 0)
            {
                values.RemoveAt(values.Count - 1);
            }
            if (values.Any(v => v.Value.Trim().Length == 0))
                return ErrorEnums.errBlankCustomPropertyValuePath;
            if (values.Select(v => v.Value.Trim().ToUpperInvariant()).Distinct().Count() != values.Count)
                return ErrorEnums.errDuplicateCustomPropertyValuePath;
            if (values.Count == 0 && IsMaterial)
                return ErrorEnums.errNoMaterialCustomPropertyValuePath;
            if (values.Count == 0 && (NewCfgPerValue || Type == CustomPropertyType.MEASUREMENT_UNITS))
                return ErrorEnums.errNoCustomPropertyValuesPath;
            return ErrorEnums.NO_ERROR;
        }
    }

    /// <summary>
    /// A custom property as it applies to a tree item: to a part file, or to every part file
    /// below a folder. TriStateApplied is null when it applies to some of them only.
    /// </summary>
    public class CustomPropertyApplication : INotifyPropertyChanged
    {
        private ToolboxItemBase iItem;

        public event PropertyChangedEventHandler PropertyChanged;

        internal CustomPropertyApplication(CustomPropertyDefinition definition, ToolboxItemBase item)
        {
            Definition = definition;
            iItem = item;
        }

        public CustomPropertyDefinition Definition { get; private set; }

        public string Name
        {
            get { return Definition.Name; }
        }

        public bool IsMaterial
        {
            get { return Definition.IsMaterial; }
        }

        public bool? TriStateApplied
        {
            get
            {
                List<ToolboxFile> files = iItem.FilesBelow();
                int nApplied = files.Count(f => f.Applied.Contains(Name));
                return nApplied == 0 ? false : nApplied == files.Count ? true : (bool?)null;
            }
            set
            {
                foreach (ToolboxFile file in iItem.FilesBelow())
                {
                    file.SetApplied(Name, value == true);
                }
                DefinitionChanged();
            }
        }

        public void DefinitionChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(null));
            }
        }
    }

    /// <summary>
    /// The custom property applications an item holds, which Release lets go of so that they
    /// are made again from the definitions.
    /// </summary>
    public class CustomPropertyApplications
    {
        private ToolboxItemBase iItem;

        internal CustomPropertyApplications(ToolboxItemBase item)
        {
            iItem = item;
        }

        public void Release()
        {
            iItem.iCustomProperties = null;
        }
    }
}
