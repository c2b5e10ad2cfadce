namespace braroRia.ezComm
{
    //une trame : commande et donnees
    public class ezRequestTrame
    {
        public byte cmd;
        public byte[] data;

        public ezRequestTrame(byte cmd, byte[] data)
        {
            this.cmd = cmd;
            this.data = data;
        }

        //trame sur la ligne : 0xA5, N, CMD, DATA (N octets), SUM
        public byte[] toBytes()
        {
            byte[] frame = new byte[data.Length + 4];
            frame[0] = ezRequestBuilder.startByte;
            frame[1] = (byte)data.Length;
            frame[2] = cmd;
            data.CopyTo(frame, 3);
            frame[frame.Length - 1] = checkSum(frame[1], cmd, data);
            return frame;
        }

        public static byte checkSum(byte n, byte cmd, byte[] data)
        {
            int sum = n + cmd;
            foreach (byte b in data) sum += b;
            return (byte)sum;
        }
    }
}
