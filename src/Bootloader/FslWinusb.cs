/*
 * Declares the native calls of FSLwinusb.dll and the structures they take, each marshalled in
 * declared field order. A device is opened from an interface class GUID, its pipes can be queried
 * and given policies, and control transfers are sent to it; none of these calls passes a device
 * handle. The public usb_ControlTransfer wraps the private import so that callers get a ref array
 * and an unsigned transferred count.
 */
using System.Runtime.InteropServices;

namespace FslWinusb
{
    /// <summary>
    /// The calls of FSLwinusb.dll, which opens the bootloader's WinUSB interface and sends control
    /// transfers to it.
    /// </summary>
    public class FslWinusb
    {
        /// <summary>
        /// The fields follow the usual GUID layout of one 32-bit part, two 16-bit parts and eight
        /// single bytes, which makes the struct 16 bytes long.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct GUID_APP
        {
            public int DataA;
            public ushort DataB;
            public ushort DataC;
            public byte Data0;
            public byte Data1;
            public byte Data2;
            public byte Data3;
            public byte Data4;
            public byte Data5;
            public byte Data6;
            public byte Data7;
        }

        /// <summary>
        /// Sequential layout puts the fields at offsets 0, 1, 2, 4 and 6, which gives eight bytes,
        /// the size of a USB setup packet.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINUSB_SETUP_PACKET
        {
            public byte RequestType;
            public byte Request;
            public ushort Value;
            public ushort Index;
            public ushort Length;
        }

        /// <summary>
        /// Default packing puts PipeId at offset 4, then one pad byte, MaximumPacketSize at 6 and
        /// Interval at 8, which gives 12 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINUSB_PIPE_INFORMATION
        {
            public int PipeType;
            public byte PipeId;
            public ushort MaximumPacketSize;
            public byte Interval;
        }

        [DllImport("FSLwinusb.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool usb_open_device(GUID_APP InterfaceClassGuid);

        [DllImport("FSLwinusb.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void usb_Free();

        [DllImport("FSLwinusb.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool usb_QueryPipe(byte AlternateInterfaceNumber, byte PipeIndex, ref WINUSB_PIPE_INFORMATION PipeInformation);

        [DllImport("FSLwinusb.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool usb_SetPipePolicy(byte PipeID, uint PolicyType, uint ValueLength, out uint Value);

        [DllImport("FSLwinusb.dll", EntryPoint = "usb_ControlTransfer", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool ControlTransfer(ref WINUSB_SETUP_PACKET SetupPacket, [In, Out] byte[] Buffer, int BufferLength, out int LengthTransferred);

        /// <summary>
        /// What the device answers lands in the caller's own array.
        /// </summary>
        public static bool usb_ControlTransfer(WINUSB_SETUP_PACKET SetupPacket, ref byte[] Buffer, int BufferLength, ref uint LengthTransferred)
        {
            int transferred;
            // SetupPacket is a by-value parameter, so the ref passed on points at this local copy
            // and the caller's packet is never changed by the native call.
            bool ok = ControlTransfer(ref SetupPacket, Buffer, BufferLength, out transferred);
            // The native call's signed count is cast to the unsigned value that callers receive.
            LengthTransferred = (uint)transferred;
            return ok;
        }
    }
}
