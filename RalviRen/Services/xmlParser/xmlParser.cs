/*
 * Builds the set of supported units from XML description files in a library folder. LocateFiles
 * takes the folder from the configuration repository, stores it in Path and lists its files.
 * LoadSupportedUnits then reads every .xml file under Path, fills a Unit from it with the private
 * populate helpers, and registers it in the shared supported-units store. Path must be set before
 * LoadSupportedUnits runs, through LocateFiles or the setter. Errors are written to the logger
 * instead of stopping the load, so one bad file does not block the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using RalviRen.Services.Unit;
using RalviRen.Configuration.Models;
using CurrentUnit;
using RalviRen.Services.Logger ;

namespace RalviRen.Services.xmlParser
{
    using Unit = RalviRen.Services.Unit.Unit;

    /// <summary>
    /// Holds the folder and file list between LocateFiles and LoadSupportedUnits, so one instance
    /// carries that state from the first call to the second.
    /// </summary>
    public class xmlParser : IxmlParser
    {
        private IConfigDatabaseRepo configDatabaseRepo;
        private ILogger Log;
        private ISupportedUnits supportedUnits;
        
        /// <summary>
        /// Starts empty, and LoadSupportedUnits does nothing while it stays empty.
        /// </summary>
        string path = "";
        /// <summary>
        /// Null until LocateFiles or LoadSupportedUnits assigns it.
        /// </summary>
        List<string> files;
        public ICurrentUnit cu;

        
        public xmlParser(IConfigDatabaseRepo configDatabaseReporef,ILogger logRef,ICurrentUnit curef,ISupportedUnits supportedUnitsRef)
        {
            this.configDatabaseRepo = configDatabaseReporef;
            supportedUnits = supportedUnitsRef;
            Log = logRef;
            cu = curef;

        }

        public string Path { get => path; set { path = value; } }

        public List<string> Files { get => files; set { files = value; } }

        /// <summary>
        /// Overwrites Path with the configured library path and returns every file in that folder,
        /// not only .xml files. A missing folder is turned into an exception, logged and rethrown,
        /// so callers must handle the failure.
        /// </summary>
        public List<string> LocateFiles()
        {

                try
                {

                    Path = configDatabaseRepo.LibraryPath;
                    if (Directory.Exists(path) == true)
                    {

                        Files = Directory.GetFiles(path).ToList();
                        return Files;
                    }
                    else
                    {
                        throw new SystemException("Library directory not found");
                    }

                }
                catch (Exception ex)
                {
                Log.Error("Error processing unit xml files. RalviRen.services.xmlparser Exception :" + ex.Message);
                throw;
                }
          

          
        }

        /// <summary>
        /// For each file, a failure anywhere in its parsing is logged with the file name and the
        /// loop moves on. A unit is registered, keyed by its Reference attribute value, only when
        /// populateRoot reports no missing data.
        /// </summary>
        public void LoadSupportedUnits()
        {
            bool missing_data = true;
            // Replaced for each file by the new Unit from populateRoot's out parameter, so no
            // values carry over from the file before.
            Unit loaded_file = new Unit();
            Unit.memoryMap memMap = new Unit.memoryMap();
            
           
            // One document object serves every file, and each Load replaces the content of the
            // last one.
            XmlDocument doc = new XmlDocument();
            string faultId = "";
            string faultName = "";
            

            try
            {
                
                // An empty Path skips the whole load quietly, with no log entry.
                if (Path != "")
                {
                    if (Directory.Exists(path))
                    {
                        // Refreshes Files with only the .xml files, replacing any list set by
                        // LocateFiles.
                        Files = Directory.GetFiles(Path, "*.xml").ToList();

                    }
                    else { Files = new List<string>(); }

                    if (Files.Count > 0)
                    {
                        foreach (var item in Files)
                        {
                            try
                            {
                                doc.Load(item);
                                System.Xml.XmlElement root = doc.DocumentElement;
                           
                                // Parsing goes on even when data is missing, and the flag only
                                // decides whether the unit is registered at the end.
                                missing_data = populateRoot(root,out  loaded_file);
                                XmlNodeList nodes = doc.GetElementsByTagName("fault");
                                // Only units whose Comms attribute is exactly "3" get operational
                                // and live data lists. A missing Comms attribute makes the ?.
                                // yield null, which skips this block.
                                if(loaded_file.comms_node?.InnerText=="3")
                                {
                                    XmlNodeList opdataNodes = doc.GetElementsByTagName("opdata");
                                    XmlNodeList liveDataNodes = doc.GetElementsByTagName("livedata");
                                    loaded_file.Opdata = populateUnitInfo(opdataNodes);
                                    loaded_file.LiveData = populateUnitInfo(liveDataNodes);
                                
                                }
                                XmlNodeList eeprom_nodes = doc.GetElementsByTagName("eeprom");

                                foreach (XmlNode f in nodes)
                                {

                                    XmlNodeList _values = f.SelectNodes("val");
                                    foreach (XmlNode v in _values)
                                    {
                                        // Each fault val element must carry both ID and Name. A
                                        // missing one throws, and the file is skipped.
                                        faultId = v.Attributes["ID"].InnerText;
                                        faultName = v.Attributes["Name"].InnerText;
                                        loaded_file.Faults.Add(faultId,faultName);

                                    }
                                }
                                // Uses only the first eeprom element. If there is none, or it has
                                // fewer than four children, parsing fails here or in
                                // populategroups, and the file is logged and skipped.
                                XmlNodeList childeeprom = eeprom_nodes[0].ChildNodes;

                                // The first four eeprom children are read by position as the
                                // alarm, fault, activation and self-test groups, whatever their
                                // element names.
                                XmlNode alarmstore = childeeprom[0];
                                XmlNode faultstore = childeeprom[1];
                                XmlNode actstore = childeeprom[2];
                                XmlNode selfteststore = childeeprom[3];
                                
                                

                                // Every eeprom child after the first four becomes a memory map
                                // entry. With seven children, the entries at indexes 4, 5 and 6
                                // are added.
                                for (int i = 4; i < childeeprom.Count; i++)
                                {
                                   
                                    {
                                        memMap = new Unit.memoryMap();
                                        memMap.MemoryAddress = childeeprom[i].Attributes["MemoryAddress"].InnerText;
                                        memMap.Name = childeeprom[i].Attributes["Name"].InnerText;
                                        // Convert.ToInt16 accepts only whole numbers from -32768
                                        // to 32767. For example, "8" gives 8, while "8.5" or
                                        // "40000" throws and the file is skipped.
                                        memMap.Size = Convert.ToInt16(childeeprom[i].Attributes["Size"].InnerText);
                                        memMap.TypeInfo = childeeprom[i].Attributes["Type"].InnerText;
                                        try
                                        {
                                            // Colour is optional. An absent or empty attribute
                                            // leaves colour unset, and any error here is swallowed
                                            // so the entry is still added.
                                            if (string.IsNullOrEmpty(childeeprom[i].Attributes["Colour"]?.Value) == false)
                                            {
                                                memMap.colour = childeeprom[i].Attributes["Colour"].InnerText;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        loaded_file.MemoryMap.Add(memMap);
                                    }
                                    
                                }


                                loaded_file.AlarmsGroup = populategroups(alarmstore);
                                loaded_file.FaultGroup = populategroups(faultstore);
                                loaded_file.ActivationGroup = populategroups(actstore);
                                loaded_file.selfTestGroup = populategroups(selfteststore);



                                // Registration comes last, so a file that throws earlier never
                                // reaches the store.
                                if (missing_data == false) supportedUnits.SupportedUnit.Add(loaded_file.reference_node.Value, loaded_file);
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Unable to load " + item + ", xmlparser->LoadSupportedUnits, Exception: " + ex.Message);
                            }


                        }
                    }
                   
                }

            }
            catch (Exception ex)
            {
                Log.Error("Unable to load from xml, xmlparser->LoadSupportedUnits, Exception: " + ex.Message);
                
            }
            

        }

        /// <summary>
        /// Reads the val children of every given node into one flat list, in document order. Each
        /// val needs MemoryAddress, Name, Type and Size attributes. If any of them fails, the error
        /// is logged and an empty list is returned, dropping the entries already read.
        /// </summary>
        private List<Unit.unitinfo> populateUnitInfo(XmlNodeList nodelist)
        
        {
            
           XmlNodeList operationalElementNode;
           Unit.unitinfo ui = new Unit.unitinfo();
           List<Unit.unitinfo> dataList = new List<Unit.unitinfo>();
            try
            {
                foreach (XmlNode node in nodelist)
                {
                    
                   
                        operationalElementNode = node.SelectNodes("val");
                   
                    foreach (XmlNode element in operationalElementNode)
                    {
                        ui = new Unit.unitinfo();
                        ui.MemoryAddress = element.Attributes["MemoryAddress"].InnerXml;
                        ui.Name = element.Attributes["Name"].InnerXml;
                        ui.Typedata = element.Attributes["Type"].InnerXml;
                        // Size is parsed as a 16-bit integer, for example "2" becomes 2.
                        ui.size = Convert.ToInt16(element.Attributes["Size"].InnerXml);
                        dataList.Add(ui);
                 }
                }

                return dataList;
               
            }
            catch (Exception e)
            {
                Log.Error("Unable to populate unit info, RalviRen.service.xmlparse populateunitinfo. Exeception: " + e.Message);
                return new List<Unit.unitinfo>();
            }
        }

        /// <summary>
        /// Treats each child of the group as a wrapper and reads the first val element inside it
        /// into one eepromInfo. A wrapper with no val, or a val missing an attribute, throws inside
        /// the try, so the whole group comes back empty and is logged.
        /// </summary>
        private List<Unit.eepromInfo> populategroups(XmlNode group)
        {
            
            List<Unit.eepromInfo> output = new List<Unit.eepromInfo>();
            Unit.eepromInfo info = new Unit.eepromInfo();
            XmlNode valNode;
            
            XmlNodeList list = group.ChildNodes;
            XmlNodeList children = list[0].ChildNodes;

            try
            {
               
                foreach (XmlNode eepromentry in list)
                {
                    valNode = eepromentry.SelectSingleNode("val");
                    info = new Unit.eepromInfo();
                    info.Name = valNode.Attributes["Name"].InnerText;
                    info.MemoryAddress = valNode.Attributes["MemoryAddress"].InnerText;
                    info.TypeInfo = valNode.Attributes["Type"].InnerText;
                    // Convert.ToInt16 limits SizeInfo to -32768 to 32767, and anything else sends
                    // the group to the catch.
                    info.SizeInfo = Convert.ToInt16( valNode.Attributes["Size"].InnerText);
                   
                    
                    output.Add(info);
                }
                return output;

            } 
            catch (Exception e)
            {
                Log.Error("Unable to populate supported units. Ralviren.service.xmlparser.populategroups, exception: " + e.Message);
                return new List<Unit.eepromInfo>();
            }
        }

        /// <summary>
        /// Always hands back a fresh Unit. It is filled only when the root element is named uut,
        /// and the method returns true when data is missing.
        /// </summary>
        public bool populateRoot(System.Xml.XmlElement root , out Unit loadedUnit)
        {
            
            // A root that is not uut keeps this true, so its unit is parsed but never registered.
            bool missing_data= true;

            loadedUnit = new Unit();
            try
            {
                if (root.Name == "uut")
                {
                    // An absent attribute comes back as null, so these nodes may be null and
                    // callers must check them before use.
                    loadedUnit.id_node = root.Attributes["SA"];
                    loadedUnit.name_node = root.Attributes["Name"];
                    loadedUnit.reference_node = root.Attributes["Reference"];
                    loadedUnit.image_node = root.Attributes["Image"];
                    loadedUnit.type_node = root.Attributes["Type"];
                    loadedUnit.Baud = root.Attributes["Baud"];  
                    loadedUnit.enabled_node = root.Attributes["Enabled"];
                    // Battery is the only check that can clear the flag, which is why it has to
                    // come before the DateRef and Comms checks. For example, with Battery and
                    // DateRef present and Comms absent, the flag goes false and then true, and the
                    // method returns true.
                    if (root.Attributes["Battery"] != null)
                    {
                        loadedUnit.Battery = root.Attributes["Battery"];
                        missing_data = false;
                    }
                    else
                    {
                        missing_data = true;
                    }


                    if (root.Attributes["DateRef"] != null)
                    {
                        loadedUnit.Dateref = root.Attributes["DateRef"];
                    }
                    else
                    {
                        missing_data = true;
                    }

                    if (root.Attributes["Comms"] != null)
                    {
                        loadedUnit.comms_node = root.Attributes["Comms"];
                    }
                    else
                    {
                        missing_data = true;
                    }
                }
                return missing_data;
            }
            catch (Exception e)
            {
                Log.Error("unable to get data from root of xml, xmlsparser->populateroot, exception :" + e.Message);
                // Any exception counts as missing data, so the unit will not be registered.
                return true;
            }
        }
    }
    
    /// <summary>
    /// Contract used by callers: call LocateFiles or set Path first, then call LoadSupportedUnits.
    /// </summary>
    public interface IxmlParser
    {
        List<string> LocateFiles();
        void LoadSupportedUnits();
        string Path { get; set; }
        List<string> Files { get; set; }
    }
}
