/*
 * Describes a mouse's configuration memory as named byte offsets. These cover button function
 * slots, DPI levels and flags, surface and calibration bytes, and LED lighting blocks, alongside
 * report and function codes. GM62 also holds five-byte button function records with their display
 * labels, a positional FunctionTable over those records, and a defaultValue image.
 * setSelectedLanguage replaces the English labels with translated text. MacroMemory is a queue:
 * writeBackQueue loads a macro file and records its profile and macro slot, and each writeBack
 * call sends only the oldest queued entry to the device, removing it only when the send succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xaml;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;


namespace BraviRo
{
    /*  FORMAT WRITE DATA ON MOUSE
     * 
     *  A. Declarations  -----------------  DATA
     */

    static class GM62
    {
        //==  A. Declarations  == Memory Map

        //Button Function
        internal const int C_POS_RPS = 0x00;                    
        /// <summary>
        /// C_BIT_EN_SNAP is a single-bit mask, the top bit 0x80, so test it with (value &amp;
        /// C_BIT_EN_SNAP) != 0 rather than by equality, because other bits of the same byte may be
        /// set.
        /// </summary>
        internal const int C_POS_SNAP = 2;                      
        internal const Byte C_BIT_EN_SNAP = 0x80;               
        internal const int C_POS_DOF = 3;                      
        /// <summary>
        /// C_BMP_DPI4LEVELs (0x30) covers bits 4 and 5, while the LEVEL values 0x00 to 0x03 are
        /// plain numbers that fit in the low two bits; keep the two kinds apart when building or
        /// reading a byte.
        /// </summary>
        internal const int C_POS_DPI = 17;                     
        internal const Byte C_BMP_DPI4LEVELs = 0x30;            
        internal const Byte C_BMP_DPI_LEVEL1 = 0x00;            
        internal const Byte C_BMP_DPI_LEVEL2 = 0x01;            
        internal const Byte C_BMP_DPI_LEVEL3 = 0x02;            
        internal const Byte C_BMP_DPI_LEVEL4 = 0x03;             
        /// <summary>
        /// Each DPI level takes four bytes, with Y two bytes before X: level n (1 to 4) has Y at 18
        /// + 4*(n-1) and X at 20 + 4*(n-1), so level 3 gives Y 26 and X 28. No field here can grow
        /// past two bytes without running into the next one.
        /// </summary>
        internal const int C_POS_DPI1_X = 20;                   
        internal const int C_POS_DPI1_Y = 18;                   
        internal const int C_POS_DPI2_X = 24;                   
        internal const int C_POS_DPI2_Y = 22;                   
        internal const int C_POS_DPI3_X = 28;                   
        internal const int C_POS_DPI3_Y = 26;                   
        internal const int C_POS_DPI4_X = 32;                   
        internal const int C_POS_DPI4_Y = 30;                   
        /// <summary>
        /// The flag masks below are each a distinct bit, 0x80, 0x40 and 0x20 at the top and 0x01 to
        /// 0x08 at the bottom. They can be combined with | and tested with &amp; without disturbing
        /// each other; for example, DPI1 and DPI3 enabled gives 0x01 | 0x04 = 0x05.
        /// </summary>
        internal const int C_POS_DPI_SETTINGS = 16;             
        internal const Byte C_BIT_XY_IND = 0x80;                
        internal const Byte C_BIT_SN_XY_IND = 0x40;             
        internal const Byte C_BIT_DPI_LOCK = 0x20;              
        internal const Byte C_BIT_EN_DPI1 = 0x01;               
        internal const Byte C_BIT_EN_DPI2 = 0x02;               
        internal const Byte C_BIT_EN_DPI3 = 0x04;               
        internal const Byte C_BIT_EN_DPI4 = 0x08;               
        /// <summary>
        /// These two offsets are two bytes apart with X first, the reverse of the per-level pairs
        /// above, where Y comes first.
        /// </summary>
        internal const int C_POS_DPIS_X = 34;                   
        internal const int C_POS_DPIS_Y = 36;                   
        /// <summary>
        /// Offsets 48 to 59 are consecutive single bytes. Surface n (1 to 3) keeps its pixel
        /// threshold at 54 + 2*(n-1) and its squal right after it, so surface 3 uses 58 and 59.
        /// </summary>
        internal const int C_POS_USED_SURFACE = 41;
        internal const int C_POS_EN_CUTOFF = 48;
        internal const int C_POS_CALI_TIMER = 49;
        internal const int C_POS_CALI_LENGTH = 50;
        internal const int C_POS_PIXEL_THRD = 51;
        internal const int C_POS_SQUAL = 52;
        internal const int C_POS_CUR_SURFACE_LEVEL = 53;
        internal const int C_POS_SURFACE1_PIXEL_THRD = 54;
        internal const int C_POS_SURFACE1_SQUAL = 55;
        internal const int C_POS_SURFACE2_PIXEL_THRD = 56;
        internal const int C_POS_SURFACE2_SQUAL = 57;
        internal const int C_POS_SURFACE3_PIXEL_THRD = 58;
        internal const int C_POS_SURFACE3_SQUAL = 59;

        /// <summary>
        /// Button slots are five bytes apart, the same size as each func* record below, so one
        /// record fills one slot exactly: BTN8 occupies 105 to 109. By offset the order is L, R, M,
        /// 4, 5, 8, 7, DPI, then U at 130 and D at 135, so don't assume the slots follow button
        /// numbers.
        /// </summary>
        internal const int C_POS_BTNL_FUNC = 80;
        internal const int C_POS_BTNR_FUNC = 85;                
        internal const int C_POS_BTNM_FUNC = 90;                
        internal const int C_POS_BTN4_FUNC = 95;                
        internal const int C_POS_BTN5_FUNC = 100;               
        internal const int C_POS_BTNDPI_FUNC = 115;             
        internal const int C_POS_BTN7_FUNC = 110;               
        internal const int C_POS_BTN8_FUNC = 105;              
        internal const int C_POS_BTNU_FUNC = 130;
        internal const int C_POS_BTND_FUNC = 135;

        //LED Settings
        internal const int C_POS_MTHD_LOGOPoint_BR = 0x300;  ///<[LOGO] Brightness, max 255
        internal const int C_POS_MTHD_LOGOPoint_BW = 0x31E;
        internal const int C_POS_MTHD_DPIPoint_BR = 0x33C;   ///<[DPI] Brightness, max 255
        internal const int C_POS_MTHD_DPIPoint_BW = 0x35A;
        internal const int C_POS_MTHD_LOGOPoint_BR_EN = 155;
        internal const int C_POS_MTHD_LOGOPoint_BW_EN = 156;
        internal const int C_POS_MTHD_DPIPoint_BR_EN = 157;
        internal const int C_POS_MTHD_DPIPoint_BW_EN = 158;
        // LED LOGO 
        internal const int C_POS_MTHD_LOGO = 160;            ///<[LOGO] LOGO selection: 0:Base, 1:Rainbow, 2:Breath, 4:Always On
        internal const int C_POS_BRIGHT_LOGO = 161;          ///<[LOGO] Brightness, max 255
        internal const int C_POS_B_LOGO = 162;               ///<[LOGO] B: Blue color, 0 ~ 255
        internal const int C_POS_G_LOGO = 163;               ///<[LOGO] G: Green color, 0 ~ 255
        internal const int C_POS_R_LOGO = 164;               ///<[LOGO] R: Red color, 0 ~ 255
        internal const int C_POS_SPEEDLB_LOGO = 165;         ///<[LOGO] Speed Low Bound, 10 ~ 65536(0x10000) ms, low byte
        internal const int C_POS_SPEEDHB_LOGO = 166;         ///<[LOGO] Speed High Bound, 10 ~ 65536(0x10000) ms, high byte

        // Breath
        internal const int C_POS_LOGO_BREATH_POINTS = 171;       
        /// <summary>
        /// Within LOGO points the colors run B, G, R. The DPI1 to DPI3 points use B, R, G and DPI4
        /// uses R, G, B, so always address a color through its own constant.
        /// </summary>
        internal const int C_POS_LOGO_BREATH_POINT1_BR = 172; 
        internal const int C_POS_LOGO_BREATH_POINT1_B = 173;  
        internal const int C_POS_LOGO_BREATH_POINT1_G = 174; 
        internal const int C_POS_LOGO_BREATH_POINT1_R = 175;

        // Rainbow
        internal const int C_POS_RAINBOW_SPEEDLB_LOGO = 212;
        internal const int C_POS_RAINBOW_SPEEDHB_LOGO = 213;
        internal const int C_POS_LOGO_RAINBOW_POINTS = 214; 
        internal const int C_POS_LOGO_RAINBOW_POINT1_BR = 215;
        internal const int C_POS_LOGO_RAINBOW_POINT1_B = 216;
        internal const int C_POS_LOGO_RAINBOW_POINT1_G = 217;
        internal const int C_POS_LOGO_RAINBOW_POINT1_R = 218;

        // LED DPI1
        internal const int C_POS_MTHD_DPI1 = 255;     ///<[DPI1] DPI1 selection: 0:Base, 1:Rainbow, 2:Breath, 4:Always On
        /// <summary>
        /// At 159, this byte sits just before the LOGO block at 160, outside the 255-based DPI1
        /// block. Any code handling the DPI1 method may therefore need to touch two separate
        /// places.
        /// </summary>
        internal const int C_POS_MTHD_SUB_DPI1 = 159; ///<[DPI1] DPI1 selection: 0:Base, 1:Rainbow, 2:Breath, 4:Always On
        internal const int C_POS_BRIGHT_DPI1 = 256;   ///<[DPI1] Brightness, max 255
        internal const int C_POS_B_DPI1 = 257;        ///<[DPI1] B: Blue color, 0 ~ 255
        /// <summary>
        /// DPI1 stores red before green (258, 259), the opposite of LOGO at 163 and 164, so copying
        /// colors by position between blocks would swap them.
        /// </summary>
        internal const int C_POS_R_DPI1 = 258;        ///<[DPI1] R: Red color, 0 ~ 255
        internal const int C_POS_G_DPI1 = 259;        ///<[DPI1] G: Green color, 0 ~ 255
        internal const int C_POS_SPEEDLB_DPI1 = 260;  ///<[DPI1] Speed Low Bound, 10 ~ 65536(0x10000) ms, low byte
        internal const int C_POS_SPEEDHB_DPI1 = 261;  ///<[DPI1] Speed High Bound, 10 ~ 65536(0x10000) ms, high byte

        //Breath
        internal const int C_POS_DPI1_BREATH_POINTS = 266;       
        internal const int C_POS_DPI1_BREATH_POINT1_BR = 267; 
        internal const int C_POS_DPI1_BREATH_POINT1_B = 268; 
        internal const int C_POS_DPI1_BREATH_POINT1_R = 269;
        internal const int C_POS_DPI1_BREATH_POINT1_G = 270;

        // Rainbow
        internal const int C_POS_RAINBOW_SPEEDLB_DPI1 = 307;
        internal const int C_POS_RAINBOW_SPEEDHB_DPI1 = 308;
        internal const int C_POS_DPI1_RAINBOW_POINTS = 309; 
        internal const int C_POS_DPI1_RAINBOW_POINT1_BR = 310;
        internal const int C_POS_DPI1_RAINBOW_POINT1_B = 311;
        internal const int C_POS_DPI1_RAINBOW_POINT1_R = 312;
        internal const int C_POS_DPI1_RAINBOW_POINT1_G = 313;

        // LED DPI2
        internal const int C_POS_MTHD_DPI2 = 350; ///<[DPI2] DPI2 selection: 0:Base, 1:Rainbow, 2:Breath, 4:Always On
        internal const int C_POS_BRIGHT_DPI2 = 351; ///<[DPI2] Brightness, max 255
        internal const int C_POS_SPEEDLB_DPI2 = 355; ///<[DPI2] Speed Low Bound, 10 ~ 65536(0x10000) ms, low byte
        internal const int C_POS_SPEEDHB_DPI2 = 356; ///<[DPI2] Speed High Bound, 10 ~ 65536(0x10000) ms, high byte

        //Breath
        internal const int C_POS_DPI2_BREATH_POINTS = 361;       
        internal const int C_POS_DPI2_BREATH_POINT1_BR = 362; 
        internal const int C_POS_DPI2_BREATH_POINT1_B = 363; 
        internal const int C_POS_DPI2_BREATH_POINT1_R = 364;
        internal const int C_POS_DPI2_BREATH_POINT1_G = 365;

        // Rainbow
        internal const int C_POS_RAINBOW_SPEEDLB_DPI2 = 402;
        internal const int C_POS_RAINBOW_SPEEDHB_DPI2 = 403;
        internal const int C_POS_DPI2_RAINBOW_POINTS = 404;   
        internal const int C_POS_DPI2_RAINBOW_POINT1_BR = 405;
        internal const int C_POS_DPI2_RAINBOW_POINT1_B = 406;
        internal const int C_POS_DPI2_RAINBOW_POINT1_R = 407;
        internal const int C_POS_DPI2_RAINBOW_POINT1_G = 408;

        // LED DPI3
        internal const int C_POS_MTHD_DPI3 = 445; ///<[DPI3] DPI3 selection: 0:Base, 1:Rainbow, 2:Breath, 4:Always On
        internal const int C_POS_BRIGHT_DPI3 = 446; ///<[DPI3] Brightness, max 255
        internal const int C_POS_SPEEDLB_DPI3 = 450; ///<[DPI3] Speed Low Bound, 10 ~ 65536(0x10000) ms, low byte
        internal const int C_POS_SPEEDHB_DPI3 = 451; ///<[DPI3] Speed High Bound, 10 ~ 65536(0x10000) ms, high byte

        //Breath
        internal const int C_POS_DPI3_BREATH_POINTS = 456;       
        internal const int C_POS_DPI3_BREATH_POINT1_BR = 457; 
        internal const int C_POS_DPI3_BREATH_POINT1_B = 458;  
        internal const int C_POS_DPI3_BREATH_POINT1_R = 459;
        internal const int C_POS_DPI3_BREATH_POINT1_G = 460;

        // Rainbow
        internal const int C_POS_RAINBOW_SPEEDLB_DPI3 = 497;
        internal const int C_POS_RAINBOW_SPEEDHB_DPI3 = 498;
        internal const int C_POS_DPI3_RAINBOW_POINTS = 499;   
        internal const int C_POS_DPI3_RAINBOW_POINT1_BR = 500; 
        internal const int C_POS_DPI3_RAINBOW_POINT1_B = 501;
        internal const int C_POS_DPI3_RAINBOW_POINT1_R = 502;
        internal const int C_POS_DPI3_RAINBOW_POINT1_G = 503;

        // LED DPI4
        internal const int C_POS_MTHD_DPI4 = 492; ///<[DPI4] DPI4 selection: 0:Base, 1:Rainbow, 2:Breath, 4:Always On
        internal const int C_POS_BRIGHT_DPI4 = 493; ///<[DPI4] Brightness, max 255
        internal const int C_POS_SPEEDLB_DPI4 = 497; ///<[DPI4] Speed Low Bound, 10 ~ 65536(0x10000) ms, low byte
        internal const int C_POS_SPEEDHB_DPI4 = 498; ///<[DPI4] Speed High Bound, 10 ~ 65536(0x10000) ms, high byte

        //Breath
        internal const int C_POS_DPI4_BREATH_POINTS = 503;    
        internal const int C_POS_DPI4_BREATH_POINT1_BR = 504;
        /// <summary>
        /// DPI4 point colors run R, G, B at +1 to +3 after brightness, which matches the
        /// C_R_POINT_* offsets defined below.
        /// </summary>
        internal const int C_POS_DPI4_BREATH_POINT1_R = 505; 
        internal const int C_POS_DPI4_BREATH_POINT1_G = 506;
        internal const int C_POS_DPI4_BREATH_POINT1_B = 507;

        // Rainbow
        internal const int C_POS_RAINBOW_SPEEDLB_DPI4 = 544;
        internal const int C_POS_RAINBOW_SPEEDHB_DPI4 = 545;
        internal const int C_POS_DPI4_RAINBOW_POINTS = 546;
        internal const int C_POS_DPI4_RAINBOW_POINT1_BR = 547;
        internal const int C_POS_DPI4_RAINBOW_POINT1_R = 548;
        internal const int C_POS_DPI4_RAINBOW_POINT1_G = 549;
        internal const int C_POS_DPI4_RAINBOW_POINT1_B = 550;

        //Breath
        internal const int SZ_LEDMTHD_PARMS = 95;

        /// <summary>
        /// SZ_COLOR_POINT and C_SZ_POINT are both 4, so changing one without the other makes point
        /// arithmetic disagree. SZ_COLOR_SEQU_PARMS works out to 4 * 10 + 1 = 41, ten four-byte
        /// points plus one byte.
        /// </summary>
        internal const int SZ_COLOR_POINT = 4;

        //Rainbow
        internal const int SZ_COLOR_SEQU_PARMS = SZ_COLOR_POINT * 10 + 1;

        /// <summary>
        /// Offsets inside one four-byte point: brightness at 0, then R, G, B at 1 to 3.
        /// C_R_START_POINT is 1, a one-byte shift like the count byte that precedes the points in
        /// each breath and rainbow section.
        /// </summary>
        internal const int  C_R_START_POINT = 1;
        internal const int C_R_POINT_BR = 0;   ///<Brightness, max 255
        internal const int C_R_POINT_R = 1;
        internal const int C_R_POINT_G = 2;
        internal const int C_R_POINT_B = 3;

        internal const int C_SZ_POINT = 4;

        /// <summary>
        /// 0x200 is 512.
        /// </summary>
        internal const int	C_TM_CALI_BASE = 0x200;

        /// <summary>
        /// These are command bytes; the calibration status and lock values after them are small
        /// distinct codes meant for equality checks, not bit masks.
        /// </summary>
        internal const byte C_RPTCMD_PFSW = 0xA2;
        internal const byte C_RPTCMD_DPISW = 0xA3;

        internal const byte C_RPTCMD_CALI = 0xAB;
        internal const byte C_RPTSTS_CALI_START = 0x00;
        internal const byte C_RPTSTS_CALI_SUCCESS = 0x01;
        internal const byte C_RPTSTS_CALI_FAIL = 0x02;

        internal const byte C_RPTCMD_LOCKDPI = 0xAD;
        internal const byte C_RPTLOCK_UNLOCK = 0x00;
        internal const byte C_RPTLOCK_LOCK = 0x01;

        internal const byte C_REG_MIN_QUAL = 0x2B; //43
        internal const byte C_REG_PIX_THRD = 0x2C; //44

        /// <summary>
        /// C_CODE_MACRO (0x06), C_CODE_LAUNCH (0x0F) and C_CODE_SNIPER (0x10) equal the first bytes
        /// of funcMacro, funcLaunch and funcDpiAim. C_CODE_SHORTCUT is C_CODE_KEYBOARD with the top
        /// bit added: 0x80 | 0x02 = 0x82.
        /// </summary>
        internal const byte C_CODE_MACRO = 0x06;
        internal const byte C_CODE_SNIPER = 0x10;
        internal const byte C_CODE_LAUNCH = 0x0F;
        internal const byte C_CODE_SHORTCUT = 0x80 | 0x02;
        
        internal const byte C_CODE_KEYBOARD = 0x02;

        internal const byte C_SCRCMD_DELAY = 0x01;
        internal const byte C_SCRCMD_MOTION = 0x80;
        internal const byte C_SCRCMD_AP_MOTION = 0x83;
        internal const byte C_SCRCMD_REMAPPED_KEY = 0x6F;
        internal const byte C_SCRBIT_KEYUP = 0x80;

        /// <summary>
        /// Counting from 0, C_INDEX_SHORTCUT (8) and C_INDEX_SNIPER (16) equal the positions of
        /// funcHotkey and funcDpiAim in FunctionTable. Inserting or removing entries before them
        /// shifts those positions.
        /// </summary>
        internal const int C_INDEX_SHORTCUT = 8;
        internal const int C_INDEX_SNIPER = 16;
        internal const int C_INDEX_LAUNCH = 26;
        internal const int C_INDEX_MACRO = 37;

        internal const int C_CODE_APP_PARM = 4;

        // UI Display
        internal static string strFuncButtonL = "Left Click";
        internal static readonly Byte[] funcButtonL = { 0x01, 0x01, 0x00, 0x00, 0x00 };  

        internal static string strFuncButtonR = "Right Click";
        internal static readonly Byte[] funcButtonR = { 0x01, 0x02, 0x00, 0x00, 0x00 };  

        internal static string strFuncButtonM = "Wheel Click";
        internal static readonly Byte[] funcButtonM = { 0x01, 0x04, 0x00, 0x00, 0x00 };  

        internal static string strFuncButtonX1 = "Backward";
        internal static readonly Byte[] funcButtonX1 = { 0x01, 0x08, 0x00, 0x00, 0x00 };  

        internal static string strFuncButtonX2 = "Forward";
        internal static readonly Byte[] funcButtonX2 = { 0x01, 0x10, 0x00, 0x00, 0x00 };  

        /// <summary>
        /// The two scroll records differ only in their second byte, 0x00 versus 0x01.
        /// </summary>
        internal static string strFuncScrollUp = "Scroll Up";
        internal static readonly Byte[] funcScrollUp = { 0x00, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncScrollDown = "Scroll Down";
        internal static readonly Byte[] funcScrolDown = { 0x00, 0x01, 0x00, 0x00, 0x00 };

        internal static string strFuncDoubleClks = "Double Click";
        internal static readonly Byte[] funcDoubleClks = { 0x04, 0x01, 0x02, 0x0A, 0x0A };

        /// <summary>
        /// The first byte here is C_CODE_SHORTCUT, 0x82; the remaining four bytes start at zero.
        /// </summary>
        internal static string strFuncHotkey = "Shortcut";
        internal static readonly Byte[] funcHotkey = { C_CODE_SHORTCUT, 0x00, 0x00, 0x00, 0x00 };  

        internal static string strFuncDpi1 = "DPI 1";
        internal static readonly Byte[] funcDpi1 = { 0x16, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncDpi2 = "DPI 2";
        internal static readonly Byte[] funcDpi2 = { 0x16, 0x01, 0x00, 0x00, 0x00 };

        internal static string strFuncDpi3 = "DPI 3";
        internal static readonly Byte[] funcDpi3 = { 0x16, 0x02, 0x00, 0x00, 0x00 };

        internal static string strFuncDpi4 = "DPI 4";
        internal static readonly Byte[] funcDpi4 = { 0x16, 0x03, 0x00, 0x00, 0x00 };

        internal static string strFuncDpiInc = "DPI Up";
        internal static readonly Byte[] funcDpiInc = { 0x09, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncDpiDec = "DPI Down";
        internal static readonly Byte[] funcDpiDec = { 0x0A, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncDpiCycle = "DPI Cycle";
        internal static readonly Byte[] funcDpiCycle = { 0x0B, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// This record begins with C_CODE_SNIPER, so its first byte matches the sniper function
        /// code.
        /// </summary>
        internal static string strFuncAim = "Sniper DPI";
        internal static readonly Byte[] funcDpiAim = { C_CODE_SNIPER, 0x04, 0x04, 0x00, 0x00 };   

        internal static string strFuncMode1 = "Mode 1";
        internal static readonly Byte[] funcMode1 = { 0x17, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncMode2 = "Mode 2";
        internal static readonly Byte[] funcMode2 = { 0x17, 0x01, 0x00, 0x00, 0x00 };

        internal static string strFuncMode3 = "Mode 3";
        internal static readonly Byte[] funcMode3 = { 0x17, 0x02, 0x00, 0x00, 0x00 };

        internal static string strFuncModeInc = "Mode Up";
        internal static readonly Byte[] funcModeInc = { 0x11, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncModeDec = "Mode Down";
        internal static readonly Byte[] funcModeDec = { 0x12, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncModeCycle = "Mode Cycle";
        internal static readonly Byte[] funcModeCycle = { 0x0D, 0x00, 0x00, 0x00, 0x00 };


        // I-Modes
        internal static string strFuncIMode1 = "I-Mode 1";
        internal static readonly Byte[] funcIMode1 = { 0x18, 0x00, 0x00, 0x00, 0x00 };

        internal static string strFuncIMode2 = "I-Mode 2";
        internal static readonly Byte[] funcIMode2 = { 0x18, 0x01, 0x00, 0x00, 0x00 };

        internal static string strFuncIMode3 = "I-Mode 3";
        internal static readonly Byte[] funcIMode3 = { 0x18, 0x02, 0x00, 0x00, 0x00 };

        //== Launch          
        internal static string strFuncLaunch = "Launch";
        internal static readonly Byte[] funcLaunch = { 0x0F, 0x00, 0x00, 0x00, 0x00 }; 

        //== Multimedia           
        internal static string strFuncPlay = "Play / Pause";
        internal static readonly Byte[] funcPlay = { 0x03, 0xCD, 0x00, 0x00, 0x00 };

        internal static string strFuncStop = "Stop";
        internal static readonly Byte[] funcStop = { 0x03, 0xB7, 0x00, 0x00, 0x00 };

        internal static string strFuncPrev = "Previous Track";
        internal static readonly Byte[] funcPrev = { 0x03, 0xB6, 0x00, 0x00, 0x00 };

        internal static string strFuncNext = "Next Track";
        internal static readonly Byte[] funcNext = { 0x03, 0xB5, 0x00, 0x00, 0x00 };

        internal static string strFuncVolInc = "Volume Up";
        internal static readonly Byte[] funcVolInc = { 0x03, 0xE9, 0x00, 0x00, 0x00 };
        
        internal static string strFuncVolDec = "Volume Down";
        internal static readonly Byte[] funcVolDec = { 0x03, 0xEA, 0x00, 0x00, 0x00 };

        internal static string strFuncMute = "Mute";
        internal static readonly Byte[] funcMute = { 0x03, 0xE2, 0x00, 0x00, 0x00 };

        // Macro
        internal static string strFuncMacro = "Macro";
        internal static readonly Byte[] funcMacro = { 0x06, 0x00, 0x00, 0x00, 0x00 };  

        /// <summary>
        /// The disabled record is marked by 0xFF in its first byte, with the rest zero.
        /// </summary>
        internal static string strFuncDisabled = "Disabled";
        internal static readonly Byte[] funcDisabled = { 0xFF, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// The entries are the same array references as the fields above, not copies, so changing a
        /// byte through the table changes the field. The element type is Array, so an element must
        /// be cast to Byte[] before its bytes can be indexed, and position in the table is
        /// significant (see C_INDEX_*).
        /// </summary>
        internal static Array[] FunctionTable = { funcButtonL, funcButtonR, funcButtonM, funcButtonX1, funcButtonX2,
                                                  funcScrollUp, funcScrolDown, funcDoubleClks, funcHotkey, 
                                                  funcDpi1, funcDpi2, funcDpi3, funcDpi4, funcDpiInc, funcDpiDec, funcDpiCycle, funcDpiAim,
                                                  funcMode1, funcMode2, funcMode3, funcModeInc, funcModeDec, funcModeCycle,
                                                  funcIMode1, funcIMode2, funcIMode3,
                                                  funcIMode1, funcIMode2, funcIMode3,
                                                  funcLaunch, funcPlay, funcStop, funcPrev, funcNext, funcVolInc, funcVolDec, funcMute };

        /// <summary>
        /// Each Index comment gives the byte offset of the first value on its row. readonly only
        /// fixes the reference, so writing to an element changes these defaults for every user of
        /// the array; copy it first if it will be edited.
        /// </summary>
        internal static readonly Byte[] defaultValue = { 
            /* Index 0*/    0x01, 0x01, 0x00, 0x02, 0x04, 0x75, 0x00, 0x42,
            /* Index 8*/    0x04, 0x04, 0x08, 0x08, 0x10, 0x10, 0x20, 0x20,
            /* Index 16*/   0x0F, 0x02, 0x02, 0xFF, 0x00, 0x27, 0x09, 0x0A,
            /* Index 24*/   0x10, 0x00, 0x0A, 0x10, 0x0A, 0x10, 0x0A, 0x10,
            /* Index 32*/   0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0xFF, 0xFF,
            /* Index 40*/   0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
            /* Index 48*/   0x01, 0x01, 0x00, 0x00, 0x00, 0x01, 0x02, 0x00,
            /* Index 56*/   0x00, 0x00, 0x01, 0x04, 0x00, 0x00, 0x00, 0x01,
            /* Index 64*/   0x08, 0x00, 0x00, 0x00, 0x01, 0x10, 0x00, 0x00,
            /* Index 72*/   0x00, 0x0B, 0x00, 0x00, 0x00, 0x00, 0x00, 0x01,
            /* Index 80*/   0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            /* Index 88*/   0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
            /* Index 96*/   0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
            /* Index 104*/  0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,

            /* Index 112*/  0x04, 0xFF, 0xFF, 0x00, 0x00,
            /* Index 117*/  0x04, 0x00, 0x01, 0x00, 0x10, 0x00, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,
            /* Index 164*/  0xE8, 0x03, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,

            /* Index 207*/  0x01, 0xFF, 0xFF, 0x34, 0x00,
            /* Index 212*/  0x04, 0x00, 0x01, 0x00, 0x10, 0x00, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,
            /* Index 259*/  0xE8, 0x03, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,

            /* Index 302*/  0x01, 0xFF, 0xFF, 0xFF, 0xFF,
            /* Index 307*/  0x04, 0x00, 0x01, 0x00, 0x10, 0x00, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,
            /* Index 354*/  0xE8, 0x03, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,

            /* Index 397*/  0x03, 0xFF, 0xFF, 0x00, 0x00,
            /* Index 402*/  0x04, 0x00, 0x01, 0x00, 0x10, 0x00, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,
            /* Index 449*/  0xE8, 0x03, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,

            /* Index 492*/  0x01, 0xFF, 0xFF, 0x00, 0xFF,
            /* Index 497*/  0x04, 0x00, 0x01, 0x00, 0x10, 0x00, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00,
            /* Index 544*/  0xE8, 0x03, 0x07,
                            0xFF, 0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x32, 0x00,
                            0xFF, 0xFF, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00,
                            0xFF, 0x00, 0x00, 0xFF, 0xFF, 0x66, 0x00, 0xFF,
                            0xFF, 0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0x00, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00
        };


        /// <summary>
        /// Set UI Strings
        /// </summary>
        /// <param name="language"></param>
        internal static void setSelectedLanguage(Languages language)
        {
            // Replaces the English defaults with translated labels. It must run before any list or
            // control reads the strFunc* fields, because those readers get whatever value the
            // field holds at that moment. The byte records are left untouched, so only the display
            // changes.
            strFuncButtonL = language.getTranslatedMsg(61);
            strFuncButtonR = language.getTranslatedMsg(62);
            strFuncButtonM = language.getTranslatedMsg(64);
            strFuncButtonX1 = language.getTranslatedMsg(67);
            strFuncButtonX2 = language.getTranslatedMsg(68);
            strFuncScrollUp = language.getTranslatedMsg(65);
            strFuncScrollDown = language.getTranslatedMsg(66);
            strFuncDoubleClks = language.getTranslatedMsg(63);
            strFuncHotkey = language.getTranslatedMsg(69);
            // The DPI labels are reset to fixed text rather than looked up, so they read the same
            // in every language.
            strFuncDpi1 = "DPI 1";
            strFuncDpi2 = "DPI 2";
            strFuncDpi3 = "DPI 3";
            strFuncDpi4 = "DPI 4";
            strFuncDpiInc = language.getTranslatedMsg(71);
            strFuncDpiDec = language.getTranslatedMsg(72);
            strFuncDpiCycle = language.getTranslatedMsg(73);
            strFuncAim = language.getTranslatedMsg(7);
            // The three mode labels reuse message 1 and append a space and a digit; if message 1
            // returns "Mode", the second label becomes "Mode 2".
            strFuncMode1 = language.getTranslatedMsg(1) + " 1";
            strFuncMode2 = language.getTranslatedMsg(1) + " 2";
            strFuncMode3 = language.getTranslatedMsg(1) + " 3";
            strFuncModeInc = language.getTranslatedMsg(75);
            strFuncModeDec = language.getTranslatedMsg(76);
            strFuncModeCycle = language.getTranslatedMsg(77);
            // Unlike the mode labels, the digit is appended with no space, so the result is
            // message 79 followed directly by "1".
            strFuncIMode1 = language.getTranslatedMsg(79) + "1";
            strFuncIMode2 = language.getTranslatedMsg(79) + "2";
            strFuncIMode3 = language.getTranslatedMsg(79) + "3";
            strFuncLaunch = language.getTranslatedMsg(81);
            strFuncPlay = language.getTranslatedMsg(86);
            strFuncStop = language.getTranslatedMsg(87);
            strFuncPrev = language.getTranslatedMsg(88);
            strFuncNext = language.getTranslatedMsg(89);
            strFuncVolInc = language.getTranslatedMsg(C_POS_BTNM_FUNC);
            strFuncVolDec = language.getTranslatedMsg(91);
            strFuncMute = language.getTranslatedMsg(92);
            strFuncMacro = language.getTranslatedMsg(C_POS_SURFACE2_SQUAL);
            strFuncDisabled = language.getTranslatedMsg(131);
        }
    }

    /// <summary>
    /// Memory handle for downloading macros
    /// </summary>
    internal class MacroMemory
    {
        /// <summary>
        /// m_WriteBackList and m_NumberList are parallel queues, and position i in one belongs with
        /// position i in the other. Every add and remove must touch both lists together to keep
        /// them aligned.
        /// </summary>
        private List<Byte[]> m_WriteBackList = new List<Byte[]>(); //The queue of data to be written back to the mouse
        private List<int> m_NumberList = new List<int>(); //The queue of the pair of profile & macro coefficients to be written back: profile*12 + macro setting number

        /// <summary>
        /// Only reads data and places it in the queue. Actual write operations will be done in writeBack.
        /// </summary>
        /// <param name="nProfile"></param>
        /// <param name="nMacro"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Boolean writeBackQueue(int nProfile, int nMacro, String fileName)
        {
            // The range check allows profiles 0 to 2 and macros 0 to 11. Out-of-range input
            // returns false before the file is read, so nothing is queued.
            if (nProfile < 0 || nProfile >= 3 || nMacro < 0 || nMacro >= 12)
            {
                return false;
            }

            Byte[] memData;

            // If loading fails, the method returns false and both queues stay unchanged.
            if (MainWindow.loadMacroFromFile(fileName, out memData) == false)
            {
                return false;
            }

            // The slot number is profile * 12 + macro; for example, profile 2 and macro 5 give 29.
            // The largest is 2 * 12 + 11 = 35.
            int index = nProfile * 12 + nMacro;
            // Both adds happen only after validation and loading succeed, so the two lists always
            // gain an entry together.
            m_WriteBackList.Add(memData);
            m_NumberList.Add(index);
            return true;
        }

        /// <summary>
        /// Each call sends at most one queued macro, the oldest, so emptying the queue takes one
        /// successful call per entry.
        /// </summary>
        public Boolean writeBack()
        {
            // An empty queue returns false without contacting the device.
            if (m_WriteBackList.Count <= 0)
            {
                return false;
            }

            IntPtr iptr = Marshal.AllocHGlobal(Math.Max(2048, m_WriteBackList[0].Length));
            Marshal.Copy(m_WriteBackList[0], 0, iptr, m_WriteBackList[0].Length);

            // The slot number is cast to Byte; the values writeBackQueue produces run from 0 to
            // 35, so the cast never truncates.
            Boolean ok = MainPage.Functions.commandToWriteMacroData(MainWindow.DevicePath, MainWindow.DevicePath, (Byte)m_NumberList[0], m_WriteBackList[0]);

            Marshal.FreeHGlobal(iptr);

            // The head is removed only on success; after a failed send it stays queued and the
            // next call retries the same entry. A false return therefore means either an empty
            // queue or a failed send.
            if (ok == true)
            {
                m_WriteBackList.RemoveAt(0);
                m_NumberList.RemoveAt(0);
            }

            return ok;
        }
    }
}
