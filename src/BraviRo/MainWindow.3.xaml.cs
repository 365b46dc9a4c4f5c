using System;
using System.Globalization;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Reflection.Emit;
using Microsoft.Win32;

using BraviRo;

namespace BraviRo
{
    /// <summary>
    ///   MainWindow.xaml 에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        internal static string DevicePath = "";
        internal static IntPtr m_hWndUpdate = IntPtr.Zero;

        public static Memory m_Memory = null;
        public static Window m_CurrentDiloag = null;

        /// <summary>
        /// Turns a stored profile path into the name shown in lists and back. The name comes from
        /// getFileName with ".pf", and ConvertBack re-adds ".pf", so both directions must use the
        /// same extension.
        /// </summary>
        [ValueConversion(typeof(string), typeof(string))]
        public class profileItemConverter : IValueConverter
        {
            public object Convert( object value,
                                                    System.Type targetType = null,
                                                    object parameter = null,
                                                    System.Globalization.CultureInfo culture = null )
            {
                // The cast throws InvalidCastException for a non-string value, while null passes
                // through as null.
                string s = (string)value;

                return MainWindow.getFileName( s, ".pf" );
            }
            public object ConvertBack( object value,
                                                    System.Type targetType = null,
                                                    object parameter = null,
                                                    System.Globalization.CultureInfo culture = null )
            {
                string s = (string)value;
                // Plain concatenation inserts no separator, so ProfileFolder is prepended exactly
                // as stored; "x" becomes ProfileFolder + "x.pf".
                return Project.ProfileFolder + s + ".pf";
            }
        }
        /// <summary>
        /// Same pair as profileItemConverter, for macro groups with ".grp" and MacroFolder; keep
        /// the extension in both methods identical.
        /// </summary>
        [ValueConversion( typeof( string ), typeof( string ) )]
        public class macroGroupConverter : IValueConverter
        {
            public object Convert( object value,
                                        System.Type targetType = null,
                                        object parameter = null,
                                        System.Globalization.CultureInfo culture = null )
            {
                string s = (string)value;
                return MainWindow.getFileName( s, ".grp" );
            }
            public object ConvertBack( object value,
                                        System.Type targetType = null,
                                        object parameter = null,
                                        System.Globalization.CultureInfo culture = null )
            {
                string s = (string)value;
                // No separator is added here either; "x" becomes MacroFolder + "x.grp".
                return Project.MacroFolder + s + ".grp";
            }
        }
        /// <summary>
        /// A DPI slider holds steps of 50 CPI, its text box CPI. Text that is not yet a level, under
        /// 100 or not a whole multiple of 50, goes back to no slider, so a number being typed is
        /// not rewritten.
        /// </summary>
        [ValueConversion( typeof( double ), typeof( string ) )]
        public class dpiStepConverter : IValueConverter
        {
            public object Convert( object value, System.Type targetType, object parameter, CultureInfo culture )
            {
                return ( (int)(double)value * 50 ).ToString();
            }
            public object ConvertBack( object value, System.Type targetType, object parameter, CultureInfo culture )
            {
                int n;
                if ( !int.TryParse( value as string, out n ) || n < 100 || n % 50 != 0 )
                    return Binding.DoNothing;
                return (double)( n / 50 );
            }
        }

        /// <summary>
        /// GetDCEx flags: each value is a single bit so they can be OR-ed together; Validate sits
        /// at bit 21, apart from the low bits.
        /// </summary>
        [FlagsAttribute]
        public enum DeviceContextValues : uint
        {
            Window = 0x00000001,   // DCX_WINDOW: Returns a DC that corresponds to the window rectangle rather 
                                   // than the client rectangle. 
            Cache = 0x00000002,   // DCX_CACHE: Returns a DC from the cache, rather than the OWNDC or CLASSDC
                                  // window. Essentially overrides CS_OWNDC and CS_CLASSDC. 
            NoResetAttrs = 0x00000004,   // DCX_NORESETATTRS: Does not reset the attributes of this DC to the 
                                         // default attributes when this DC is released. 
            ClipChildren = 0x00000008,   // DCX_CLIPCHILDREN: Excludes the visible regions of all child windows 
                                         // below the window identified by hWnd. 
            ClipSiblings = 0x00000010,   // DCX_CLIPSIBLINGS: Excludes the visible regions of all sibling windows 
                                         // above the window identified by hWnd. 
            ParentClip = 0x00000020,   // DCX_PARENTCLIP: Uses the visible region of the parent window. The 
                                       // resulting child DC can draw over the parent window. 
            ExcludeRgn = 0x00000040,   // DCX_EXCLUDERGN: The clipping region identified by hrgnClip is excluded
                                       // from the visible region of the returned DC. 
            IntersectRgn = 0x00000080,   // DCX_INTERSECTRGN: The clipping region identified by hrgnClip is 
                                         // intersected with the visible region of the returned DC. 
            ExcludeUpdate = 0x00000100,   // DCX_EXCLUDEUPDATE: Unknown... Undocumented. 
            IntersectUpdate = 0x00000200,   // DCX_INTERSECTUPDATE: Unknown... Undocumented.
            LockWindowUpdate = 0x00000400,   // DCX_LOCKWINDOWUPDATE: Allows drawing even if there is a 
                                             // LockWindowUpdate call in effect that would otherwise exclude 
                                             // this window. Used for drawing during tracking. 
            Validate = 0x00200000,   // DCX_VALIDATE When specified with DCX_INTERSECTUPDATE, causes the DC to 
                                     // be completely validated. Using this function with both DCX_INTERSECTUPDATE 
                                     // and DCX_VALIDATE is identical to using the BeginPaint function. 
        }

        /// <summary>
        /// Field order and sizes must match the native SHFILEINFO the shell fills in. CharSet.Auto
        /// gives Unicode strings on NT-based Windows, and the fixed buffers are 260 and 80
        /// characters, so changing a SizeConst shifts the layout.
        /// </summary>
        [StructLayout( LayoutKind.Sequential,CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            /// <summary>
            /// may be 0    
            /// </summary>
            public IntPtr hIcon;
            /// <summary>
            /// icon index 的值    
            /// </summary>
            public int iIcon;
            /// <summary>
            /// attribute flags     
            /// </summary>
            public UInt32 dwAttributes;
            /// <summary>
            /// char szDisplayName[MAX_PATH]，filename       
            /// </summary>
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 260 )]
                public string szDisplayName;
            /// <summary>
            /// char szTypeName[80]，type name     
            /// </summary>
            [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 80 )]
                public string szTypeName;
        };


        /// <summary>
        /// C# structs default to sequential layout, so this is X then Y as two 32-bit ints, 8
        /// bytes, matching the native POINT.
        /// </summary>
        internal struct POINT
        {
            internal Int32 X;
            internal Int32 Y;
        }

        /// <summary>
        /// Mirrors the native MINMAXINFO used with WM_GETMINMAXINFO: five POINTs in this fixed
        /// order, 40 bytes in all; reordering them or dropping ptReserverd moves every later field.
        /// </summary>
        internal struct MINMAXINFO
        {
            internal POINT ptReserverd;
            internal POINT ptMaxSize;
            internal POINT ptMaxPosition;
            internal POINT ptMinTrackSize;
            internal POINT ptMaxTrackSize;
        }

    }
}
