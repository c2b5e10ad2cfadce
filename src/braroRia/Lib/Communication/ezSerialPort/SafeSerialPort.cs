using System.IO.Ports;

namespace braroRia.Lib.Communication.ezSerialPort
{
    //port serie partage par ezCommLink
    public class SafeSerialPort : SerialPort
    {
    }
}
