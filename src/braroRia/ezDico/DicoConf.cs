/*
 * Holds a list of entry values (EntryConf) keyed by peripheral, index and sub-index. It can be
 * built empty, from an XML file or as a copy of another DicoConf. toXml writes
 * DicoConf/Entries/EntryConf elements, which the file constructor reads back through
 * ".//Entries/EntryConf". Lookups scan the list in order.
 */
using System.Collections.Generic;
using System.Xml;
using braroRia.ezComm;

namespace braroRia.ezDico
{
    //ensemble des entryConfig de l'application
    public class DicoConf
    {
        /// <summary>
        /// Public and read directly by ezBox. Order is kept and duplicate keys are allowed; lookups
        /// return the first match.
        /// </summary>
        public List<EntryConf> _entries;

        public DicoConf()
        {
            _entries = new List<EntryConf>();
        }

        /// <summary>
        /// There is no catch here: a missing or malformed file throws out of the constructor.
        /// </summary>
        public DicoConf(string fileName)
        {
            _entries = new List<EntryConf>();

            XmlDocument doc = new XmlDocument();                                    //cree un document XML
            // With no resolver, external resources referenced by the document are not fetched.
            doc.XmlResolver = null;
            doc.Load(fileName);                                                     //charge le fichier
            XmlNodeList XNList = doc.SelectNodes(".//Entries/EntryConf");           //recupere la liste des noeud EntryConf

            foreach (XmlNode xn in XNList)                                          //pour chaque noeud
            {
                _entries.Add(new EntryConf(xn));                                	//creer un EntryConf depuis le xml
            }
        }

        /// <summary>
        /// Builds a new list of new EntryConf objects made from each source entry, so adding or
        /// removing entries does not affect the source.
        /// </summary>
        public DicoConf(DicoConf copy)
        {
            _entries = new List<EntryConf>();

            foreach (EntryConf ec in copy._entries)
            {
                _entries.Add(new EntryConf(ec));
            }
        }

        /// <summary>
        /// Returns the first entry matching all three keys, or null if none does.
        /// </summary>
        public EntryConf getEntryConf(ezDicoPeriph periph, ushort idx, byte ssIdx)
        {
            EntryConf ret = null;

            foreach (EntryConf ec in _entries)
            {
                if (ec.eDesc._idxPeriph == periph && ec.eDesc._idx == idx && ec.eDesc._ssIdx == ssIdx)
                {
                    ret = ec;
                    break;
                }
            }

            return ret;
        }

        public void addEntryConf(EntryConf ec)
        {
            _entries.Add(ec);
        }

        #region XML

        /// <summary>
        /// Each entry is written as attributes: the peripheral enum name, the value as a string,
        /// ssIdx and idx.
        /// </summary>
        public void toXml(string fileName)
        {
            XmlTextWriter textWriter = new XmlTextWriter(@fileName, null);
            textWriter.Formatting = Formatting.Indented;
            textWriter.WriteStartDocument(false);
            textWriter.WriteStartElement("DicoConf");
            textWriter.WriteStartElement("Entries");
            foreach (EntryConf ec in _entries)
            {
                textWriter.WriteStartElement("EntryConf");
                textWriter.WriteAttributeString("idxPeriph", ec.eDesc._idxPeriph.ToString());
                textWriter.WriteAttributeString("value", ec.getValueString());
                textWriter.WriteAttributeString("ssIdx", ec.eDesc._ssIdx.ToString());
                textWriter.WriteAttributeString("idx", ec.eDesc._idx.ToString());
                textWriter.WriteEndElement();
            }
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();

            textWriter.Flush();
            textWriter.Close();
        }
        #endregion

        //si ALL, comparaison de l'ensemble des entries
        public bool CompareTo(DicoConf dc, bool All = false)
        {
            bool match = true;
            EntryConf ec;

            foreach (EntryConf myec in dc._entries)
            {
                ec = getEntryConf(myec.eDesc._idxPeriph, myec.eDesc._idx, myec.eDesc._ssIdx);
                if (ec == null)  //si elle n'est pas dans la liste on retoure false si ALL
                {
                    if (All)
                    {
                        match = false;
                    }
                }
                else
                {
                    //si elle existe dans la liste on test la valeur de l'entry
                    if (myec.getValueString() != ec.getValueString())
                    {
                        match = false;
                    }
                }
            }

            return match;
        }
    }
}
