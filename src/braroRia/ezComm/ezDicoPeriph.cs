namespace braroRia.ezComm
{
    //peripheriques du systeme, valeur = octet periph de la trame
    public enum ezDicoPeriph : byte
    {
        e_CmdBox = 0,
        e_CmdMSP = 1,
        e_RoueSTM = 2
    }
}
