using System;
using System.Globalization;
using System.Xml;

using braroRia.ezComm;

namespace braroRia.ezDico
{
    //valeur de configuration d'un EntryDesc, gardee sous forme de texte
    public class EntryConf
    {
        public enum ValueStatusType { Inconnu, Ram }

        public EntryDesc eDesc;
        public ValueStatusType valueStatut;
        private string _value;

        //leve a chaque setValueString et setValueByteTab
        public event EventHandler OnValueChange;

        public EntryConf(EntryDesc ed)
        {
            eDesc = ed;
            _value = string.Empty;
            valueStatut = ValueStatusType.Inconnu;
        }

        //constructeur depuis un noeud XML ecrit par DicoConf.toXml (ni type ni longueur)
        public EntryConf(XmlNode xn)
        {
            eDesc = new EntryDesc();
            eDesc._idxPeriph = (ezDicoPeriph)Enum.Parse(typeof(ezDicoPeriph), xn.Attributes.GetNamedItem("idxPeriph").Value);
            eDesc._idx = ushort.Parse(xn.Attributes.GetNamedItem("idx").Value);
            eDesc._ssIdx = byte.Parse(xn.Attributes.GetNamedItem("ssIdx").Value);
            _value = xn.Attributes.GetNamedItem("value").Value;
            valueStatut = ValueStatusType.Inconnu;
        }

        //copie avec sa propre valeur
        public EntryConf(EntryConf ec)
        {
            eDesc = ec.eDesc;
            _value = ec._value;
            valueStatut = ec.valueStatut;
        }

        public string getValueString()
        {
            return _value;
        }

        public void setValueString(string s)
        {
            _value = s;
            if (OnValueChange != null) OnValueChange(this, EventArgs.Empty);
        }

        //_tabSize elements de _length/_tabSize octets, little-endian, textes separes par ';'
        public byte[] getValueByteTab()
        {
            byte[] tab = new byte[eDesc._length];
            int n = elementCount();
            int size = eDesc._length / n;
            string[] texts = _value.Split(';');

            for (int i = 0; i < n && i < texts.Length; i++)
            {
                ulong raw;
                if (textToRaw(texts[i].Trim(), size, out raw))
                {
                    for (int j = 0; j < size; j++)
                    {
                        tab[i * size + j] = (byte)(raw >> (8 * j));
                    }
                }
            }
            return tab;
        }

        public void setValueByteTab(byte[] tab)
        {
            int n = elementCount();
            int size = eDesc._length / n;
            string[] texts = new string[n];

            for (int i = 0; i < n; i++)
            {
                ulong raw = 0;
                for (int j = 0; j < size; j++)
                {
                    int k = i * size + j;
                    if (k < tab.Length) raw |= (ulong)tab[k] << (8 * j);
                }
                texts[i] = rawToText(raw, size);
            }
            setValueString(string.Join(";", texts));
        }

        private int elementCount()
        {
            return (eDesc._tabSize == 0) ? 1 : eDesc._tabSize;
        }

        private bool isSigned()
        {
            return eDesc._type == EntryType.t_s8 || eDesc._type == EntryType.t_s16 || eDesc._type == EntryType.t_s32 || eDesc._type == EntryType.e_Int16;
        }

        private string rawToText(ulong raw, int size)
        {
            switch (eDesc._type)
            {
                case EntryType.e_Bool:
                    return (raw != 0).ToString();
                case EntryType.t_hexChar:
                    string s = "";
                    for (int j = 0; j < size; j++) s += ((byte)(raw >> (8 * j))).ToString("X2");
                    return s;
            }
            if (isSigned() && size < 8 && (raw >> (8 * size - 1)) != 0)
            {
                // extension de signe
                return ((long)raw - (1L << (8 * size))).ToString();
            }
            if (isSigned()) return ((long)raw).ToString();
            return raw.ToString();
        }

        private bool textToRaw(string text, int size, out ulong raw)
        {
            raw = 0;
            bool b;
            long l;
            if (eDesc._type == EntryType.t_hexChar)
            {
                if (text.Length != 2 * size) return false;
                for (int j = 0; j < size; j++)
                {
                    byte v;
                    if (!byte.TryParse(text.Substring(2 * j, 2), NumberStyles.HexNumber, null, out v)) return false;
                    raw |= (ulong)v << (8 * j);
                }
                return true;
            }
            if (eDesc._type == EntryType.e_Bool && bool.TryParse(text, out b))
            {
                raw = b ? 1UL : 0UL;
                return true;
            }
            if (long.TryParse(text, out l))
            {
                // complement a deux, si la valeur tient dans l'element
                if (size < 8 && (l < -(1L << (8 * size - 1)) || l >= (1L << (8 * size)))) return false;
                raw = (ulong)l;
                return true;
            }
            return size == 8 && ulong.TryParse(text, out raw);
        }
    }
}
