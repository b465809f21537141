/*
 * Passes a bundle's package list between processes through a named memory-mapped file whose name
 * includes the version string. CreateFile writes the version and, for each package, its id,
 * version, product code and upgrade code as XML. It stores that XML as length-prefixed UTF-8 bytes
 * in a new mapping and returns the mapping, which must stay open for readers to find it.
 * GetBundlePackages opens the same name read-only, reads the prefix and the bytes, and rebuilds
 * minimal MsiPackage objects. Both methods log exceptions and return null or an empty array
 * instead of throwing.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace BriteZa.Installer
{
    /// <summary>
    /// Обеспеяивает сохранение и извлечение данных в области разделяемой памяти (MemoryMapper File)
    /// </summary>
    internal class SharedProperties
    {
        /// <summary>
        /// Создает файл теущую версию продукта и с списком свойств MSI пакетов 
        /// </summary>
        /// <param name="ver"></param>
        /// <param name="msiPackages"></param>
        /// <returns></returns>
        internal static MemoryMappedFile CreateFile(string ver, Collection<MsiPackage> msiPackages)
        {
            try
            {
                List<XElement> packages = new List<XElement>();
                foreach(MsiPackage pkg in msiPackages)
                {
                    // Only the id, version and codes are stored. A null code is written as an
                    // empty element, so the reader gets back an empty string, not null.
                    packages.Add(new XElement("Component",
                                            new XAttribute("Id", pkg.PackageId),
                                            new XElement("ProductVersion", pkg.Version),
                                            new XElement("ProductCode", pkg.ProductCode),
                                            new XElement("UpgradeCode", pkg.UpgradeCode)));
                }
                XDocument doc = new XDocument(new object[]
                {
                    new XElement("Properties",new XElement("Version", ver),
                                              new XElement("Components",packages.ToArray()))
                });
                byte[] data;
                using (MemoryStream ms = new MemoryStream())
                {
                    // UTF8Encoding(false) writes no byte-order mark, so the stored bytes begin
                    // with the XML itself.
                    using (XmlTextWriter writer = new XmlTextWriter(ms, new UTF8Encoding(false)))
                    {
                        doc.Save(writer);
                    }
                    data = ms.ToArray();
                }
                // Four bytes for the length plus the XML, so 300 bytes of XML need a capacity of
                // 304.
                int bufferSize = 4 + data.Length;
                // CreateNew throws if a mapping with this name already exists, for example on a
                // second call with the same version; the catch then makes the method return null.
                MemoryMappedFile mappedFile = MemoryMappedFile.CreateNew(GetFileName(ver), bufferSize);
                using (MemoryMappedViewAccessor acc = mappedFile.CreateViewAccessor())
                {
                   // The Int32 length goes at offset 0 and the XML at offset 4. The reader relies
                   // on this length to know where the XML ends inside the view.
                   acc.Write(0, data.Length);
                   acc.WriteArray(4, data, 0, data.Length);
                }
                return mappedFile;
            }
            catch(Exception ex)
            {
                // After logging, control falls through to return null.
                IxveDex.Log(LogLevel.Error, $"Exception in CreateFile: {ex.Message}. Stack trace: {ex.StackTrace}");
            }
            return null;
        }
        
        /// <summary>
        /// Возвращает массив свойств MSI-пакетов, включенных в бандл установщика заданной версии
        /// </summary>
        /// <param name="ver"></param>
        /// <returns></returns>
        internal static MsiPackage[] GetBundlePackages(string ver)
        {
            List<MsiPackage> pkgList = new List<MsiPackage>();
            try
            {
                string inXml = null;
                // OpenExisting throws when no process holds a mapping of this name; the catch then
                // turns that into an empty result.
                using (MemoryMappedFile mmFile = MemoryMappedFile.OpenExisting(GetFileName(ver), MemoryMappedFileRights.Read))
                {
                    using (MemoryMappedViewAccessor mmAcc = mmFile.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                    {
                    // A length of zero or less leaves inXml null, so an empty array is returned.
                    int count = mmAcc.ReadInt32(0);
                    if (count > 0)
                    {
                        byte[] temp = new byte[count];
                        // A short read leaves inXml null, so nothing is parsed.
                        if (mmAcc.ReadArray(4, temp, 0, count) == count)
                        {
                            inXml = Encoding.UTF8.GetString(temp);
                        }
                    }
                    }
                }
                if (!string.IsNullOrEmpty(inXml))
                {
                    XDocument doc = XDocument.Parse(inXml);
                    if (doc != null)
                    {
                        XElement parent = doc.Element("Properties");
                        if (parent != null && parent.HasElements)
                        {
                            foreach (XElement child in parent.Elements())
                            {
                                switch (child.Name.LocalName)
                                {
                                    // The stored version is not compared with ver, because the
                                    // mapping name already depends on it.
                                    case "Version":
                                        break;
                                    case "Components":
                                        foreach (XElement component in child.Elements("Component"))
                                        {
                                            // A Component without Id throws here; the catch then
                                            // empties the whole list rather than returning only
                                            // part of it.
                                            string componentId = component.Attribute("Id").Value;
                                            string prdVer = component.Element("ProductVersion")?.Value;
                                            string prdCode = component.Element("ProductCode")?.Value;
                                            string uprCode = component.Element("UpgradeCode")?.Value;
                                            // Type and display name are not stored, so they are
                                            // null, and the package is built hidden and
                                            // unselected.
                                            MsiPackage pkg = new MsiPackage(componentId, null, null, prdCode, uprCode, prdVer, false, false);
                                            pkgList.Add(pkg);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                IxveDex.Log(LogLevel.Error, $"Exception in GetBundlePackages: {ex.Message}. Stack trace: {ex.StackTrace}");
                // Discards any packages already parsed before the failure.
                pkgList.Clear();
            }
            return pkgList.ToArray();
        }

        static string GetFileName(string ver)
        {
            // For ver "1.2.3" the name is "obviRoWareSharedProperties_v1.2.3", so a writer and a
            // reader agree only when they use the same version string.
            return $"obviRoWareSharedProperties_v{ver}";
        }
    }
}
