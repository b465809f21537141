/*
 * Exposes the WiX bootstrapper engine's variables and the bundle's package and feature list as
 * bindable properties, and saves or loads the user's choices as a settings XML file. MsiPackages
 * reads BootstrapperApplicationData.xml from beside the executing assembly on first access and
 * builds its list in three passes: bundle versions, then packages, then the features of each
 * package. Variables set through the indexer have their names recorded so that
 * SavePropertiesToXmlFile writes only those. The settings file also holds the install folder and
 * the package and feature selections. LoadPropertiesFromXmlFile applies a saved file back onto the
 * engine and onto the package list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using BriteZa.Installer.Views;
using BriteZa.Misc;

namespace BriteZa.Installer
{
    public class Model : INotifyPropertyChanged
    {
        /// <summary>
        /// Every element of the data file is looked up under this namespace, so elements in any
        /// other namespace are not found.
        /// </summary>
        private static readonly XNamespace WIX_BA_DATA_NS = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
        private const string WIX_BA_DATA_ROOT = "BootstrapperApplicationData";
        private const string WIX_BA_DATA_BUNDLE_VERSION = "BundleVersionInfo";
        private const string WIX_BA_DATA_PACKAGE = "WixPackageProperties";
        private const string WIX_BA_DATA_COMPONENT = "WixPackageFeatureInfo";

        public Model(BootstrapperApplication ba)
        {
            // All of the properties below read and write the engine's variables through this
            // reference, so it must be set before any of them is used.
            BA = ba;
        }
        /// <summary>
        /// Название продукта 
        /// </summary>
        public string ProductName { get => BA.Engine.StringVariables["WixBundleName"]; }
        /// <summary>
        /// Версия устанавливаемого продукта
        /// </summary>
        public System.Version ProductVersion { get => BA.Engine.VersionVariables["WixBundleVersion"]; }
        /// <summary>
        /// Задает путь установки
        /// </summary>
        public string InstallFolder
        {
            get
            {
                // FormatString expands the stored value, so the getter can return an expanded path
                // while the setter compares against the raw stored value.
                return BA.Engine.FormatString(BA.Engine.StringVariables["InstallFolder"]);
            }
            set
            {
                // The new value is compared with the raw stored variable, and PropertyChanged is
                // raised only when that value actually changes.
                if (BA.Engine.StringVariables["InstallFolder"] != value)
                {
                    BA.Engine.StringVariables["InstallFolder"] = value;
                    OnPropertyChanged("InstallFolder");
                }
            }
        }
        /// <summary>
        /// Состояние иконки на рабочем столе
        /// </summary>
        public bool DesktopIconExists { get => BA.Engine.NumericVariables["DesktopIconExists"].Equals(1); }
        /// <summary>
        /// Разрешение/запрет на установку иконки на рабочем столе?
        /// </summary>
        public bool NoDesktopIcon
        {
            get
            {
                // Checking Contains first makes a missing variable read as false instead of being
                // indexed.
                return BA.Engine.StringVariables.Contains("NoDesktopIcon")
                    && (BA.Engine.StringVariables["NoDesktopIcon"].Equals("1"));
            }
            set
            {
                // True stores "1" and false stores null, so the getter reads false after it is set
                // to false.
                BA.Engine.StringVariables["NoDesktopIcon"] = value ? "1" : null;
            }
        }
        /// <summary>
        /// Версия установленного продукта
        /// </summary>
        public string OldProductDisplayVersion { get => this["OldProductDisplayVersion"]; }
        /// <summary>
        /// Stays null until MsiPackages is first read; after that it is the single shared list that
        /// save, load and the views all use.
        /// </summary>
        private ObservableCollection<MsiPackage> msiPackages;
        /// <summary>
        /// Коллекция MSIPackage элементов представляющих продукты устанавливаемые бандлом
        /// </summary>
        public ObservableCollection<MsiPackage> MsiPackages
        {
            get
            {
                if (msiPackages == null)
                {
                    // The cache is assigned before parsing starts, so if parsing throws, later
                    // reads return the packages added so far and the file is not read again.
                    msiPackages = new ObservableCollection<MsiPackage>();
                    // File.ReadAllText throws if the data file is not beside the executing
                    // assembly.
                    string xmlStr = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BootstrapperApplicationData.xml"));
                    {
                        XElement applicationData = XDocument.Parse(xmlStr).Element(WIX_BA_DATA_NS + WIX_BA_DATA_ROOT);

                        // First pass: maps each PackageId to its bundle version. Version.Parse
                        // throws on a missing or malformed value, and a repeated PackageId makes
                        // Add throw.
                        Dictionary<string, System.Version> bundleVersions = new Dictionary<string, System.Version>();
                        foreach (XElement versionInfo in applicationData.Descendants(WIX_BA_DATA_NS + WIX_BA_DATA_BUNDLE_VERSION))
                        {
                            string pkgName = versionInfo.Attribute("PackageId")?.Value;
                            System.Version ver = System.Version.Parse(versionInfo.Attribute("BundleVersion")?.Value);

                            bundleVersions.Add(pkgName, ver);
                        }

                        // Second pass: creates one MsiPackage for each package element, in
                        // document order.
                        foreach (XElement xp in applicationData.Descendants(WIX_BA_DATA_NS + WIX_BA_DATA_PACKAGE))
                        {
                            // Package, PackageType, DisplayName and Version are required.
                            // ProductCode and UpgradeCode may be missing and are then passed as
                            // null.
                            if (xp.Attribute("Package") == null)
                            {
                                throw new System.ArgumentNullException("Package attribute is null.");
                            }
                            if (xp.Attribute("PackageType") == null)
                            {
                                throw new System.ArgumentNullException("PackageType attribute is null.");
                            }
                            if (xp.Attribute("DisplayName") == null)
                            {
                                throw new System.ArgumentNullException("DisplayName attribute is null.");
                            }
                            if (xp.Attribute("Version") == null)
                            {
                                throw new System.ArgumentNullException("Version attribute is null.");
                            }

                            string pkgId = xp.Attribute("Package").Value;
                            string type = xp.Attribute("PackageType").Value;
                            string dn = xp.Attribute("DisplayName").Value;
                            string pc = xp.Attribute("ProductCode")?.Value;
                            string uc = xp.Attribute("UpgradeCode")?.Value;
                            string ver = xp.Attribute("Version").Value;

                            //отдельные МСИ не выводим в списопк для выбора
                            bool display = true;
                            // The prefix match ignores case, so ids such as "netfxweb48" or
                            // "VCREDISTRIBUTABLE_x64" are also hidden from the selection list.
                            if (pkgId.StartsWith("NetFxWeb", System.StringComparison.InvariantCultureIgnoreCase)
                                || pkgId.StartsWith("VCRedistributable", System.StringComparison.InvariantCultureIgnoreCase)
                                || pkgId.StartsWith("_obviRoWinCore", System.StringComparison.InvariantCultureIgnoreCase)
                                || pkgId.StartsWith("_obviRoSoftware", System.StringComparison.InvariantCultureIgnoreCase)
                                || pkgId.StartsWith("LADPInst", System.StringComparison.InvariantCultureIgnoreCase)
                                )
                            {
                                display = false;
                            }
                            // On ARM64 the "_obviRoLcdApplets" packages are hidden as well.
                            if (SystemUtils.IsProcessorArchitectureARM64
                                && pkgId.StartsWith("_obviRoLcdApplets", System.StringComparison.InvariantCultureIgnoreCase))
                            {
                                display = false;
                            }

                            bool sel = false;
                            // These packages start selected and are also hidden.
                            // LoadPropertiesFromXmlFile changes selection only for displayed
                            // packages, so their starting state is kept.
                            if (pkgId.StartsWith("_obviRoWinCore", System.StringComparison.InvariantCultureIgnoreCase)
                                || pkgId.StartsWith("_obviRoSoftware", System.StringComparison.InvariantCultureIgnoreCase)
                                )
                            {
                                sel = true;
                            }

                            System.Version bundleVersion = null;
                            // Every package must have a matching BundleVersionInfo entry;
                            // otherwise the getter throws for the whole list.
                            if (!bundleVersions.TryGetValue(pkgId, out bundleVersion))
                            {
                                throw new System.ArgumentException("Missing bundle version for package " + pkgId);
                            }

                            MsiPackage pkg = new MsiPackage(pkgId, type, dn, pc, uc, ver, display, sel);
                            pkg.BundleVersion = bundleVersion;
                            this.msiPackages.Add(pkg);
                        }

                        //список компонентов в каждом пакете
                        foreach (XElement component in applicationData.Descendants(WIX_BA_DATA_NS + WIX_BA_DATA_COMPONENT))
                        {
                            string package = component.Attribute("Package")?.Value;
                            string feature = component.Attribute("Feature")?.Value;
                            string title = component.Attribute("Title")?.Value;
                            int iTemp = 0;
                            // A missing or non-numeric Display value parses as 0, so the feature
                            // is hidden. Level works the same way: "1" gives selected, while "0"
                            // or a missing value gives unselected.
                            int.TryParse(component.Attribute("Display")?.Value, out iTemp);
                            bool display = 0 == iTemp ? false : true;
                            iTemp = 0;
                            int.TryParse(component.Attribute("Level")?.Value, out iTemp);
                            bool selected = iTemp > 0;
                            iTemp = 0;
                            int.TryParse(component.Attribute("Attributes")?.Value, out iTemp);
                            // Bit 0x10 hides the feature whatever Display says. For example,
                            // Attributes "18" is 0x12, and 0x12 & 0x10 is nonzero, so the feature
                            // is hidden.
                            if (0 != (iTemp & 0x10))
                            {
                                display = false;
                            }

                            // Adding to Features makes the package subscribe to the new feature's
                            // changes, which ties feature selection to the package from then on.
                            this.msiPackages.FirstOrDefault(m => { return m.PackageId.Equals(package); })
                                            ?.Features.Add(new MsiFeature(feature, title, display, selected));
                        }
                    }
                }
                return msiPackages;
            }
        }
        /// <summary>
        /// Основное приложение - служба установщика
        /// </summary>
        private BootstrapperApplication BA { get; set; }
        /// <summary>
        /// Список свойств, значения которых требуют сохранения
        /// </summary>
        private List<string> modifiedVariables;
        private List<string> ModifiedVariables
        {
            get
            {
                if (modifiedVariables == null)
                {
                    modifiedVariables = new List<string>();
                }
                return modifiedVariables;
            }
        }
        /// <summary>
        /// Задает значение свойства установщика, 
        /// помещает имя заданного параметра в ModifiedVariables, чтобы при выходе можно было сохранить значения этих переменных
        /// </summary>
        /// <param name="varName"></param>
        public string this[string varName]
        {
            get
            {
                // A variable the engine does not contain reads as null instead of being indexed.
                if (BA.Engine.StringVariables.Contains(varName))
                {
                    return BA.Engine.StringVariables[varName];
                }
                return null;
            }
            set
            {

                // Each name is recorded only once, in the order it was first assigned;
                // SavePropertiesToXmlFile writes the variables in that order.
                if (string.IsNullOrEmpty(ModifiedVariables.Find(x => { return x.Equals(varName); })))
                {
                    ModifiedVariables.Add(varName);
                }
                BA.Engine.StringVariables[varName] = value;
            }
        }
        /// <summary>
        /// Сохраняет заданные значения переменных установщика и выбора пользователя для пакетов установщика в XML-файле 
        /// </summary>
        public void SavePropertiesToXmlFile(string path)
        {
            // Writes each recorded variable with its current engine value, read back through the
            // indexer. A null value becomes an empty element, which the loader turns back into
            // null.
            List<XElement> listStringVars = new List<XElement>();
            ModifiedVariables.ForEach(varName =>
            {
                listStringVars.Add(new XElement("StringVariable",
                                              new XAttribute("Id", varName), this[varName]));
            });

            List<XElement> listComponents = new List<XElement>();
            // Reading MsiPackages here parses the data file if that has not happened yet.
            foreach(MsiPackage pkg in MsiPackages)
            {
               List<XElement> listFeatures = new List<XElement>();
               foreach(MsiFeature feature in pkg.Features)
               {
                    // Only displayed features that are unselected are written, so each saved
                    // feature has Present false; selected and hidden features are left out.
                    if (feature.DisplayToUser && !feature.IsSelected)
                    {
                        listFeatures.Add(new XElement("Feature",
                                              new XAttribute("Id", feature.FeatureId),
                                              new XElement("Present", feature.IsSelected)));
                    }
               }
               // Every package shown to the user is written with its state; any other package only
               // when it has unselected features, so those features' state is preserved.
               if (pkg.DisplayToUser || listFeatures.Count > 0)
               {
                // The Features child is left out when the list is empty, because XElement skips
                // null content.
                listComponents.Add(new XElement("Component",
                                              new XAttribute("Id", pkg.PackageId),
                                              new XElement("Present", pkg.IsSelected),
                                              listFeatures.Count > 0 ? new XElement("Features", listFeatures.ToArray()) : null));
               }
            }

            // ProductVersion is written for reference only; the loader skips it.
            XDocument xmlSettings = new XDocument(new object[]
            {
                new XElement("Settings",
                            new XElement("ProductVersion", ProductVersion),
                            new XElement("InstallFolder", new XCData(InstallFolder)),
                            new XElement("StringVariables", listStringVars.ToArray()),
                            new XElement("Components", listComponents.ToArray()))
                            
            });
            xmlSettings.Save(path);
        }

        /// <summary>
        /// Загружает значения переменных установщика и выбора пользователя для пакетов установщика из XML-файла
        /// </summary>
        public void LoadPropertiesFromXmlFile(string path)
        {
            // XDocument.Load throws if the file is missing or is not well-formed XML.
            XDocument xmlSettings = XDocument.Load(path);
            XElement root = xmlSettings.Element("Settings");
            if (root == null)
            {
                // A file whose root element is not Settings is rejected before anything is
                // applied.
                throw new FileFormatException("Settings element not found");
            }
            if (root.HasElements)
            {
                // Child elements are applied in file order, and any element with an unrecognized
                // name is ignored.
                foreach (XElement node in root.Elements())
                {
                    switch (node.Name.LocalName)
                    {
                        case "InstallFolder":
                            // Goes through the setter, so PropertyChanged is raised when the
                            // folder differs. The cast reads the element's text, including CDATA.
                            InstallFolder = (string)node;
                            break;
                        case "StringVariables":
                            foreach (XElement strVar in node.Elements("StringVariable"))
                            {
                                string varName = strVar.Attribute("Id").Value; //name is required attribute
                                // Writes to the engine directly rather than through the indexer,
                                // so loaded variables are not recorded in ModifiedVariables and
                                // are saved again only if they are set later.
                                BA.Engine.StringVariables[varName] = string.IsNullOrEmpty(strVar.Value) ? null : strVar.Value;
                            }
                            break;
                        case "ProductVersion":
                            break;
                        case "Components":
                            foreach (XElement component in node.Elements("Component"))
                            {
                                // Id and Present are required: a missing Id throws
                                // NullReferenceException, and casting a missing Present to bool
                                // throws ArgumentNullException.
                                string compId = component.Attribute("Id").Value;
                                bool isPresent = (bool)component.Element("Present");
                                IEnumerable<XElement> features = component.Elements("Features");

                                // Linear search by exact Id; a component that matches no package
                                // is ignored.
                                foreach (MsiPackage pkg in MsiPackages)
                                {
                                    if (pkg.PackageId.Equals(compId))
                                    {
                                        // Hidden packages keep the selection they were given when
                                        // the list was built.
                                        if (pkg.DisplayToUser)
                                        {
                                            // Setting false also clears every displayed feature of
                                            // the package. The saved feature states are then
                                            // applied after it, and selecting any feature selects
                                            // the package again.
                                            pkg.IsSelected = isPresent;
                                        }
                                        if (features == null)
                                        {
                                            break;
                                        }
                                        // Elements over the sequence of Features nodes collects
                                        // their Feature children.
                                        foreach (XElement feature in features.Elements("Feature"))
                                        {
                                            string featureId = feature.Attribute("Id").Value;
                                            bool featurePresent = (bool)feature.Element("Present");
                                            MsiFeature foundFeature = pkg.Features.FirstOrDefault(f => f.FeatureId.Equals(featureId));
                                            // A feature that is missing from the package or hidden
                                            // from the user is skipped.
                                            if (foundFeature?.DisplayToUser == true)
                                            {
                                                foundFeature.IsSelected = featurePresent;
                                            }
                                        }
                                        // Stops after the first package with a matching id.
                                        break;
                                    }
                                }

                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Уведомляет об изменении свойства
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
