/*
 * Holds the description of every dictionary entry (EntryDesc). Entries are appended from XML, from
 * a file path or a stream, or from a text code file. getEntryDesc is the lookup by peripheral,
 * index and sub-index that ezBox uses. The load methods never clear the list, so loading twice
 * keeps both sets. XML load errors are shown in a message box instead of being thrown. toXml
 * writes the format that the EntryDesc XML constructor reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using braroRia.ezComm;



namespace braroRia.ezDico
{
    //ensemble des entryDesc de l'application
    public class DicoDesc
    {
        /// <summary>
        /// Read directly by ezBox.getConfig. Lookups return the first matching entry.
        /// </summary>
        public List<EntryDesc> entries;

        public DicoDesc()
        {
            entries = new List<EntryDesc>();
        }

        /// <summary>
        /// A missing file leaves the list empty without error.
        /// </summary>
        public DicoDesc(string fileName)
        {
            entries = new List<EntryDesc>();
            LoadXml(fileName);
        }

        public DicoDesc(Stream stream)
        {
            entries = new List<EntryDesc>();
            LoadXml(stream);
        }

        //Ajout depuis fichier XML
        public void LoadXml(Stream stream)
        {
            XmlDocument doc = new XmlDocument();                                    //cree un document XML
            doc.XmlResolver = null;

            if (stream != null)
            {
                try
                {
                    doc.Load(stream);                                              //charge le fichier
                    XmlNodeList XNList = doc.SelectNodes(".//Entries/EntryDesc");   //recupere la liste des noeud EntryDesc

                    foreach (XmlNode xn in XNList)                                  //pour chaque noeud
                    {
                        entries.Add(new EntryDesc(xn));                             //creer un EntryDesc depuis le xml
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// Does nothing if the file does not exist. It handles errors the same way as the stream
        /// version: message box, and partial entries kept.
        /// </summary>
        public void LoadXml(string fileName)
        {
            XmlDocument doc = new XmlDocument();                                    //cree un document XML
            doc.XmlResolver = null;

            if (File.Exists(fileName))
            {
                try
                {
                    doc.Load(fileName);                                             //charge le fichier
                    XmlNodeList XNList = doc.SelectNodes(".//Entries/EntryDesc");   //recupere la liste des noeud EntryDesc

                    foreach (XmlNode xn in XNList)                                  //pour chaque noeud
                    {
                        entries.Add(new EntryDesc(xn));                             //creer un EntryDesc depuis le xml
                    }
                }
                catch(Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        //Ajout depuis dico_code
        public void LoadCodeFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                StreamReader fi = new StreamReader(fileName);
                try
                {
                    string s = fi.ReadLine();

                    while (s != null)
                    {
                        s = s.Replace("{", "");
                        s = s.Replace("}", "");
                        // Spaces are stripped from the whole line, so names lose their spaces too.
                        s = s.Replace(" ", "");
                        s = s.Replace("\"", "");

                        string[] line = s.Split(',');
                        EntryDesc ed = new EntryDesc();

                        ed._idxPeriph = (ezDicoPeriph)Enum.Parse(typeof(ezDicoPeriph), line[0]);
                        // Every u in the field is removed, not just a trailing one.
                        ed._idx = ushort.Parse(line[1].Replace("u", ""));
                        ed._ssIdx = byte.Parse(line[2].Replace("u", ""));
                        ed._length = byte.Parse(line[4].Replace("u", ""));

                        // A string entry becomes two 16-bit elements, and a byte table becomes one
                        // hex character per byte of length. Any other e_X type maps to the enum
                        // member t_X.
                        if (line[3] == "e_string")
                        {
                            ed._type = EntryType.t_s16;
                            ed._tabSize = 2;
                        }
                        else if (line[3] == "e_byteTab")
                        {
                            ed._type = EntryType.t_hexChar;
                            ed._tabSize = ed._length;
                        }
                        else
                        {
                            ed._type = (EntryType)Enum.Parse(typeof(EntryType), line[3].Replace("e_", "t_"));
                            ed._tabSize = 1;
                        }
                        ed._name = line[8];
                        ed._unit = string.Empty;

                        ed.Desc = string.Empty;
                        entries.Add(ed);

                        s = fi.ReadLine();
                    }
                }
                finally
                {
                    fi.Close();
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first entry matching all three keys, or null.
        /// </summary>
        public EntryDesc getEntryDesc(ezDicoPeriph periph, ushort idx, byte ssIdx)
        {
            EntryDesc ret = null;

            foreach (EntryDesc ed in entries)
            {
                if (ed._idxPeriph == periph && ed._idx == idx && ed._ssIdx == ssIdx)
                {
                    ret = ed;
                    break;
                }
            }

            return ret;
        }

        #region XML

        /// <summary>
        /// Writes the layout that the EntryDesc XML constructor parses: attributes, then a Desc
        /// child element.
        /// </summary>
        public void toXml(string fileName)
        {
            XmlTextWriter textWriter = new XmlTextWriter(@fileName, null);
            textWriter.Formatting = Formatting.Indented;
            textWriter.WriteStartDocument(false);
            textWriter.WriteStartElement("DicoDesc");
            textWriter.WriteStartElement("Entries");

            foreach (EntryDesc ed in entries)
            {
                textWriter.WriteStartElement("EntryDesc");
                textWriter.WriteAttributeString("idxPeriph", ed._idxPeriph.ToString());
                textWriter.WriteAttributeString("idx", ed._idx.ToString());
                textWriter.WriteAttributeString("ssIdx", ed._ssIdx.ToString());
                textWriter.WriteAttributeString("name", ed._name);

                // Arrays are written as type[size], for example t_hexChar[16], which the EntryDesc
                // XML constructor splits back into type and tabSize.
                if (ed._tabSize == 1)
                {
                    textWriter.WriteAttributeString("type", ed._type.ToString());
                }
                else
                {
                    textWriter.WriteAttributeString("type", ed._type.ToString() + "[" + ed._tabSize.ToString() + "]");
                }
                textWriter.WriteAttributeString("length", ed._length.ToString());
                textWriter.WriteAttributeString("unit", ed._unit);

                textWriter.WriteStartElement("Desc");
                // An empty description is written as a single space.
                if (ed.Desc == string.Empty)
                {
                    textWriter.WriteValue(" ");
                }
                else
                {
                    textWriter.WriteValue(ed.Desc);
                }
                textWriter.WriteEndElement();

                textWriter.WriteEndElement();
            }
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();

            textWriter.Flush();
            textWriter.Close();
        }
        #endregion

        /// <summary>
        /// True when both lists have the same count and every key here has a match in dd. Types,
        /// lengths and names are not compared.
        /// </summary>
        public bool Compare(DicoDesc dd)
        {
            bool eq = true;
            if (entries.Count != dd.entries.Count)
            {
                eq = false;
            }
            else
            {
                foreach (EntryDesc my in entries)
                {
                    if (dd.getEntryDesc(my._idxPeriph,my._idx,my._ssIdx) == null)
                    {
                        eq = false;
                    }
                }
            }
            return eq;
        }
    }
}
