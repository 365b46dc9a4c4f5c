using System;
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// Windows Shell folder (what Shell.Application's NameSpace returns), declared by hand in place
    /// of the Shell32 type library interop. Called through IDispatch, so only the used members are
    /// listed, each with its Windows SDK dispatch id.
    /// </summary>
    [ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Folder
    {
        [DispId(0x60020004)]
        FolderItems Items();

        [DispId(0x60020008)]
        void CopyHere(object vItem, object vOptions);
    }

    /// <summary>
    /// The items of a Shell folder.
    /// </summary>
    [ComImport, Guid("744129E0-CBE5-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface FolderItems
    {
    }
}
