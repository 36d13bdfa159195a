using System;

namespace MouseUpdater.DeviceDll
{
    /// <summary>
    /// One device that DeviceDll.dll serves: its presence, version, IDs, firmware lines and the
    /// switch into its bootloader.
    /// </summary>
    public interface Dll_interface
    {
        bool EnterICP();
        double GetVersion();
        bool GetDevice();
        String GetDeviceName();
        String GetProductName();
        String GetVid();
        String GetPid();
        uint GetFwNumLines();
        String GetFwLine(uint lineNumber);
    }
}
