/*
 * Keeps a list of named string options in memory and stores it as XML. The file has an Options
 * root, a Version element, and one Node per option holding Name, Desc and Value. SetOption and
 * GetOption look entries up by exact name. ReadXml replaces the whole list from a file, and the
 * two save methods write it back out. The "channels" option is kept separately as Drv elements
 * with Name, Path and Enable attributes: GetChannelList reads them, and SaveXmlwithChannels writes
 * them from the list passed in.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.IO;


namespace DNP3Slave
{
    class ReadOptions
    {
        /// <summary>
        /// Updates only the first entry whose name matches exactly and case-sensitively. If none
        /// matches, it appends a new entry with an empty description, so repeated calls never
        /// create duplicates.
        /// </summary>
        public void SetOption(String pName, String pValue)
        {
            Boolean mFound = false;
            foreach (OptionsCls item in pList)
            {
                if (item.Name == pName)
                {
                    item.Value = pValue;
                    mFound = true;
                    break;
                }
            }
            if (!mFound)
            {
                OptionsCls item = new OptionsCls();
                item.Name = pName;
                item.Description = String.Empty;
                item.Value = pValue;
                pList.Add(item);
            }
        }
        /// <summary>
        /// Returns the first matching entry's value, or an empty string when no name matches. To a
        /// caller, a missing option therefore looks the same as one stored as empty.
        /// </summary>
        public String GetOption(String pName)
        {
            String mValue = string.Empty;
            foreach (OptionsCls item in pList)
            {
                if (item.Name == pName)
                {
                    mValue = item.Value;
                    break;
                }
            }
            return mValue;
        }
        public void SaveXml(String mPath)
        {
            // FileMode.Create truncates an existing file, so the previous contents are lost as
            // soon as the writer opens.
            XmlTextWriter mWrite = new XmlTextWriter(new FileStream(mPath, FileMode.Create), null);
            mWrite.Formatting = Formatting.Indented;
            mWrite.Indentation = 5;

            mWrite.WriteStartDocument();
            mWrite.WriteStartElement("Options");
            //**************Write Version Node
            mWrite.WriteStartElement("Version");
            // The version is a fixed string, and ReadXml never reads it back because it only
            // handles Node children.
            mWrite.WriteString("1.0.0");
            mWrite.WriteEndElement();
            //***************
            foreach (OptionsCls item in pList)
            {
                mWrite.WriteStartElement("Node");

                mWrite.WriteStartElement("Name");
                mWrite.WriteString(item.Name);
                mWrite.WriteEndElement();

                mWrite.WriteStartElement("Desc");
                mWrite.WriteString(item.Description);
                mWrite.WriteEndElement();

                mWrite.WriteStartElement("Value");
                mWrite.WriteString(item.Value);
                mWrite.WriteEndElement();

                mWrite.WriteEndElement();
            }
            mWrite.WriteEndElement();
            // Closing the writer finishes the document and releases the underlying FileStream.
            mWrite.Close();
        }
        /// <summary>
        /// Returns 0 on success and 1 if loading or parsing throws. In the failure case pList keeps
        /// its earlier contents, because the new list is assigned only after the whole file has
        /// been read.
        /// </summary>
        public Int32 ReadXml(String mPath)
        {
            Int32 mRet = 0;
            try
            {
                BindingList<OptionsCls> mList = new BindingList<OptionsCls>();
                // Create an instance of XmlDocument class.
                XmlDocument mDoc = new XmlDocument();
                // With no resolver set, loading does not fetch external DTDs or entities.
                mDoc.XmlResolver = null;
                // Load an Xml file into the XmlDocument object.
                mDoc.Load(mPath);
                // Only the top-level Options element is searched; the XML declaration and any
                // other top-level nodes are skipped.
                foreach (XmlNode node in mDoc.ChildNodes)
                {
                    if (node.Name == "Options")
                    {
                        foreach (XmlNode data in node)
                        {
                            if (data.Name == "Node")
                            {
                                OptionsCls mPara = new OptionsCls();

                                // Child elements other than Name, Desc and Value are ignored. A
                                // Node that lacks one of them leaves that property unset by this
                                // loop.
                                foreach (XmlNode para in data)
                                {
                                    switch (para.Name)
                                    {
                                        case "Name":
                                            mPara.Name = para.InnerText;
                                            break;
                                        case "Desc":
                                            mPara.Description = para.InnerText;
                                            break;
                                        case "Value":
                                            mPara.Value = para.InnerText;
                                            break;
                                    }
                                }
                                if (mPara != null)
                                {
                                    mList.Add(mPara);
                                }
                            }
                        }
                    }
                }
                // The whole list is replaced at once, so options set earlier but absent from the
                // file are dropped.
                pList = mList;
            }
            catch
            {
                mRet = 1;
            }
            return mRet;
        }
        /// <summary>
        /// Get Channel List
        /// </summary>
        /// <param name="mPath">Xml File Path</param>
        public List<ChannelStruct> GetChannelList(String mPath)
        {
            List<ChannelStruct> mList = new List<ChannelStruct>();
            // Create an instance of XmlDocument class.
            XmlDocument mDoc = new XmlDocument();
            mDoc.XmlResolver = null;
            // Load an Xml file into the XmlDocument object.
            mDoc.Load(mPath);
            // GetElementsByTagName matches Node elements at any depth. Unlike ReadXml, this method
            // lets exceptions reach the caller. For example, a channels Node whose Value holds
            // <Drv Name="A" Path="p" Enable="True"/> yields one entry with name "A", path "p" and
            // enable true.
            foreach (XmlNode mItemNode in mDoc.GetElementsByTagName("Node"))
            {
                // A Node with no Name child makes this indexer return null, which throws here.
                if (mItemNode["Name"].InnerText == "channels")
                {
                    foreach (XmlNode mValue in mItemNode)
                    {
                        if (mValue.Name == "Value")
                        {
                            // Every child of Value is treated as a driver, whatever its element
                            // name. A child that lacks a Name, Path or Enable attribute throws.
                            foreach (XmlNode mChannelDriver in mValue)
                            {
                                ChannelStruct mChannel = new ChannelStruct();
                                mChannel.name = mChannelDriver.Attributes["Name"].InnerText;
                                mChannel.path = mChannelDriver.Attributes["Path"].InnerText;
                                // Boolean.Parse accepts "True" or "False" ignoring case and
                                // surrounding whitespace; any other text throws a FormatException.
                                mChannel.enable = Boolean.Parse(mChannelDriver.Attributes["Enable"].InnerText);
                                mList.Add(mChannel);
                            }
                        }
                    }
                }
            }
            return mList;
        }
        /// <summary>
        /// save Options and channels
        /// </summary>
        /// <param name="mPath">Xml File Path</param>
        public void SaveXmlwithChannels(String mPath, List<ChannelStruct> pChannels)
        {
            XmlTextWriter mWrite = new XmlTextWriter(new FileStream(mPath, FileMode.Create), null);
            mWrite.Formatting = Formatting.Indented;
            mWrite.Indentation = 5;

            mWrite.WriteStartDocument();
            mWrite.WriteStartElement("Options");
            //**************Write Version Node
            mWrite.WriteStartElement("Version");
            mWrite.WriteString("1.0.0");
            mWrite.WriteEndElement();
            //***************
            foreach (OptionsCls item in pList)
            {
                // Skips a stored channels entry so that the file holds exactly one channels Node,
                // the one written below from pChannels.
                if (item.Name == "channels")
                {
                    continue;
                }
                mWrite.WriteStartElement("Node");
                mWrite.WriteStartElement("Name");
                mWrite.WriteString(item.Name);
                mWrite.WriteEndElement();

                mWrite.WriteStartElement("Desc");
                mWrite.WriteString(item.Description);
                mWrite.WriteEndElement();

                mWrite.WriteStartElement("Value");
                mWrite.WriteString(item.Value);
                mWrite.WriteEndElement();

                mWrite.WriteEndElement();
            }

            // The channels Node is always written. With an empty pChannels its Value element is
            // simply empty, and GetChannelList then returns an empty list.
            mWrite.WriteStartElement("Node");
            mWrite.WriteStartElement("Name");
            mWrite.WriteString("channels");
            mWrite.WriteEndElement();

            mWrite.WriteStartElement("Desc");
            mWrite.WriteString("channels");
            mWrite.WriteEndElement();

            mWrite.WriteStartElement("Value");
            foreach (ChannelStruct item in pChannels)
            {

                mWrite.WriteStartElement("Drv");
                mWrite.WriteAttributeString("Name", item.name);
                mWrite.WriteAttributeString("Path", item.path);
                // bool.ToString writes "True" or "False", which Boolean.Parse in GetChannelList
                // reads back unchanged.
                mWrite.WriteAttributeString("Enable", item.enable.ToString());
                mWrite.WriteEndElement();
            }
            mWrite.WriteEndElement();

            mWrite.WriteEndElement();
            mWrite.Close();
        }
        /// <summary>
        /// The one option store that every method here reads, replaces or appends to.
        /// </summary>
        BindingList<OptionsCls> pList = new BindingList<OptionsCls>();
    }

    /// <summary>
    /// A plain holder for one Drv entry; GetChannelList builds these, and SaveXmlwithChannels
    /// writes them out as attributes.
    /// </summary>
    public class ChannelStruct
    {
        public String name;
        public String path;
        public Boolean enable;
    }
}
