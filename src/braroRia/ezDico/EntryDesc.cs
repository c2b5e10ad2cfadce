/*
 * Describes one dictionary entry: its key (peripheral, index, sub-index), byte length, type and
 * array size, plus name, unit and description texts. It is built empty, from values, or from an
 * EntryDesc XML node in the format DicoDesc.toXml writes. ezBox uses the key and the length to
 * build requests and to cut the payload out of responses.
 */
using System;
using System.Xml;

using braroRia.ezComm;


namespace braroRia.ezDico
{
    //classe decrivant un element du dictionnaire de l'application
    public class EntryDesc
    {
        public string _name;				        //nom de l'entry
        public ezDicoPeriph _idxPeriph;		    //index Periph 
        /// <summary>
        /// Backing field for the _idx property.
        /// </summary>
        private ushort idx;				    //index Hexa dico
        public byte _ssIdx;			        //sous index dico
        /// <summary>
        /// Number of bytes sent or read on the link. ezBox copies exactly this many bytes out of a
        /// response.
        /// </summary>
        public byte _length;			        //longueur de la variable à lire
        /// <summary>
        /// Number of elements of _type; 1 for a single value.
        /// </summary>
        public ushort _tabSize;			        //taille du tableau
        public string _unit;			        //unité
        public string Desc;
        public string Group;
        public string Module;
        public EntryType _type;			        //type de l'entrée

        public ushort _idx
        {
            get { return idx; }
            set { idx = value; }
        }

        //constructeur par defaut
        public EntryDesc()
        {

        }

        //constructeur par valeurs
        public EntryDesc(ezDicoPeriph p, ushort id, byte ssId, byte len, EntryType typ, ushort tab = 1)
        {
            _idxPeriph = p;
            _idx = id;
            _ssIdx = ssId;
            _length = len;
            _type = typ;
            _tabSize = tab;
        }

        //constructeur depuis un noeud XML
        public EntryDesc(XmlNode xn)
        {
            if (xn != null && xn.Name == "EntryDesc")
            {
                _name = xn.Attributes.GetNamedItem("name").Value;
                _idxPeriph = (ezDicoPeriph)Enum.Parse(typeof(ezDicoPeriph), xn.Attributes.GetNamedItem("idxPeriph").Value);
                _idx = ushort.Parse(xn.Attributes.GetNamedItem("idx").Value);
                _ssIdx = byte.Parse(xn.Attributes.GetNamedItem("ssIdx").Value);
                _length = byte.Parse(xn.Attributes.GetNamedItem("length").Value);
                string s = xn.Attributes.GetNamedItem("type").Value;

                // For example, "t_hexChar[16]" gives type t_hexChar and tabSize 16. A plain type
                // name gives tabSize 1.
                if (s.EndsWith("]"))
                {
                    _type = (EntryType)Enum.Parse(typeof(EntryType), s.Split('[')[0]);
                    _tabSize = ushort.Parse(s.Split('[')[1].Split(']')[0]);
                }
                else
                {
                    _type = (EntryType)Enum.Parse(typeof(EntryType), s);
                    _tabSize = 1;
                }

                _unit = xn.Attributes.GetNamedItem("unit").Value;
                Desc = xn.SelectSingleNode("./Desc").InnerText;

                XmlNode child = xn.SelectSingleNode("./Group");
                if (child != null)
                    Group = child.InnerText;
                else
                    Group = "";

                child = xn.SelectSingleNode("./Module");
                if (child != null)
                    Module = child.InnerText;
                else
                    Module = "";
            }
        }

        /// <summary>
        /// Returns true for any conf, including null.
        /// </summary>
        public bool isValid(EntryConf conf)
        {
            return true;
        }
    }
}
