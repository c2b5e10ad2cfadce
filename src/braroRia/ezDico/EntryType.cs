namespace braroRia.ezDico
{
    //types des entrees : types entiers de la table C, table d'octets et types des composants
    public enum EntryType
    {
        t_u8,
        t_s8,
        t_u16,
        t_s16,
        t_u32,
        t_s32,
        t_u64,
        t_hexChar,
        e_Bool,
        e_Byte,
        e_UInt16,
        e_Int16
    }
}
