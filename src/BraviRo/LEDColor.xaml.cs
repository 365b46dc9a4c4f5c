/*
 * Models a colour sequence of LED slots and moves it between these objects and a byte-addressed
 * Memory profile. LedColorPoint holds one slot's enabled flag and RGB bytes. LedColorSequnce keeps
 * ten of them, but the profile methods touch only slots 0-6. Copy reads the enabled flags from a
 * profile block and stores the block's offset in m_nOffset, which CopyTo falls back to when it
 * gets no LED number. CopyTo rewrites the block as a count byte followed by seven 4-byte records,
 * takes colours from per-panel tables in the same memory, and for the LED1 panel also writes
 * copies 0x5F and 0xBE further on.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BraviRo
{
  /// <summary>
  /// One colour slot; a new point is disabled and black.
  /// </summary>
  public class LedColorPoint 
  {
    public bool m_IsEnabled;
    public byte R;
    public byte G;
    public byte B;

    public LedColorPoint()
    {
      m_IsEnabled = false;
      R = 0; G = 0; B = 0;
    }
  }

  public class LedColorSequnce
  {
    /// <summary>
    /// Holds exactly ten points, all created in the constructor; every accessor limits indexes to
    /// 0-9.
    /// </summary>
    public ArrayList m_ledPoints;  //sequence 0, 1, 2, 3, 4, 5, 6
    /// <summary>
    /// Set by Copy. CopyTo uses it when nLed is negative and returns false while it is still 0.
    /// </summary>
    public int m_nOffset; //offset in profile.

    public LedColorSequnce()
    {
      m_ledPoints = new ArrayList();
      for (int i = 0; i < 10; i++)
        m_ledPoints.Add(new LedColorPoint());
      m_nOffset = 0;
    }

    /// <summary>
    /// An index outside 0-9 reads as disabled instead of throwing.
    /// </summary>
    public bool IsEnabled(int index)
    {
      return (index >= 0 && index < 10 && (m_ledPoints[index] as LedColorPoint).m_IsEnabled);
    }
    public void SetEnabled(int index, bool bEnabled)
    {
      if(index >= 0 && index < 10)
        (m_ledPoints[index] as LedColorPoint).m_IsEnabled = bEnabled;
    }
    /// <summary>
    /// Counts enabled slots across all ten, while CopyTo counts only slots 0-6.
    /// </summary>
    public int Count
    {
      get
      {
        int nCnt = 0;
        for (int i = 0; i < 10; i++)
          nCnt += ((m_ledPoints[i] as LedColorPoint).m_IsEnabled ? 1 : 0);
        return nCnt;
      }
    }
    /// <summary>
    /// Reading outside 0-9 gives black and writing there does nothing. Writing a colour also
    /// enables the slot, so assigning black still turns it on.
    /// </summary>
    public System.Windows.Media.Color this[int index]
    {
      get
      {
        if(index >= 0 && index < 10)
        {
          LedColorPoint p = m_ledPoints[index] as LedColorPoint;
          return System.Windows.Media.Color.FromRgb(p.R, p.G, p.B);
        }
        return System.Windows.Media.Color.FromRgb(0, 0, 0);
      }
      set
      {
        if(index >= 0 && index < 10)
        {
          LedColorPoint p = m_ledPoints[index] as LedColorPoint;
          p.R = value.R;
          p.G = value.G;
          p.B = value.B;
          p.m_IsEnabled = true;
        }
      }
    }
    /// <summary>
    /// Maps LED 0-4 to the start of its block; any other number gives -1, which both callers
    /// reject. Each rainbow offset is the plain one plus 0x2B (LED 0: 0x10A or 0x135). LEDs 1 and 2
    /// sit 0x5F and 0xBE past LED 0, the spacing CopyTo uses for its LED1 copies.
    /// </summary>
    static public int getMemeoryOffset(int nLed, bool bRainbow = false)
    {
      switch (nLed)
      {
        case 0:
          return !bRainbow ? 0x10A : 0x135;
        case 1:
          return !bRainbow ? 0x169 : 0x194;
        case 2:
          return !bRainbow ? 0x1C8 : 0x1F3;
        case 3:
          return !bRainbow ? 0x1F7 : 0x222;
        case 4:
          return !bRainbow ? 0x0AB : 0x0D6;
        default:
          return -1;
      }
    }
    /// <summary>
    /// Restores only the enabled flags of slots 0-6; RGB values and slots 7-9 are left as they are.
    /// On a null memory, an unknown LED, an offset past the profile or a count byte above 7 it
    /// returns false and leaves m_nOffset unchanged.
    /// </summary>
    public bool Copy(Memory m, int nLed, bool bRainbow)
    {
      if (m == null) return false;
      int nOffset = getMemeoryOffset(nLed, bRainbow);
      if (nOffset < 0 || nOffset >= m.Profile.Length)
        return false;
      if (m[nOffset] > 7) return false;

      //copy color sequence
      m_nOffset = nOffset;
      // The count is used as a cursor into the records that follow the enabled ones, which list
      // disabled slot numbers in rising order. Example: count 5, with records 5 and 6 holding 3
      // and 5, disables slots 3 and 5 and enables the rest. Once the cursor reaches 7, every
      // remaining slot is enabled.
      byte nEnableColorCount = m[m_nOffset];
      byte nType2Count = 0;
      for (byte i = 0; i < 7; i++)
      {
        int p = m_nOffset + 1;	// offset + color_count
        //is type-2 (index) ?
        if (nEnableColorCount < 7 && m[p + nEnableColorCount * 4] == i)
        {
          (m_ledPoints[i] as LedColorPoint).m_IsEnabled = false;
          p += nEnableColorCount * 4;
          nEnableColorCount++;
        }
        else
        {
          (m_ledPoints[i] as LedColorPoint).m_IsEnabled = true;
          p += nType2Count * 4;
          nType2Count++;
        }
      }
      return true;
    }
    /// <summary>
    /// Colours are not taken from this object. Each enabled slot's RGB is read from a
    /// panel-specific table in the memory, at three bytes per slot number. PanelName selects the
    /// table, the byte order and the LED1 copies; any other name writes only the count, the flags
    /// and the disabled-slot records.
    /// </summary>
    public bool CopyTo(Memory m, int nLed = -1, bool bRainbow = false, string PanelName = "", bool Flow = false, byte LightValue = 0)
    {
      if (m == null) return false;
      int nOffset;
      if (nLed >= 0)
        nOffset = getMemeoryOffset(nLed, bRainbow);
      else
        nOffset = m_nOffset;
      if (nOffset <= 0) return false;

      byte nEnableColorCount = 0;
      for (int i = 0; i < 7; i++)
      {
        if ((m_ledPoints[i] as LedColorPoint).m_IsEnabled)
          nEnableColorCount++;
      }
      m[nOffset] = nEnableColorCount;
      int nOffset_Type1 = 0, nOffset_Type2 = nEnableColorCount;
      // Read before the loop overwrites the first record; every enabled record gets this same
      // first byte.
      byte nFlags = m[nOffset + 1];
      // Scratch sequence that packs the colours of enabled slots into positions 0, 1, 2 and so on;
      // positions past the enabled count stay black.
      LedColorSequnce lc = new LedColorSequnce();
      for (byte i = 0; i < 7; i++)
      {
        int p = nOffset + 1; //step to color
        if ((m_ledPoints[i] as LedColorPoint).m_IsEnabled)
        { //type-1
          p += (nOffset_Type1 * 4);
          m[p] = nFlags; //step to flags
          if (bRainbow && PanelName == "LED2COLOR_SEQ")
          {
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).R = m[0x31e + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).G = m[0x31f + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).B = m[0x320 + (i * 3)];
          }
          else if (bRainbow && PanelName == "LED1COLOR_SEQ")
          {
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).R = m[0x35a + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).G = m[0x35b + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).B = m[0x35c + (i * 3)];
          }
          else if (PanelName == "LED2COLOR_SEQ")
          {
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).R = m[0x300 + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).G = m[0x301 + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).B = m[0x302 + (i * 3)];
          }
          else if (PanelName == "LED1COLOR_SEQ")
          {
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).R = m[0x33c + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).G = m[0x33d + (i * 3)];
            (lc.m_ledPoints[nOffset_Type1] as LedColorPoint).B = m[0x33e + (i * 3)];
          }
          nOffset_Type1++;
        }
        else
        {
          // Disabled slots follow all enabled records and store their slot number, which is the
          // layout Copy reads back.
          p += (nOffset_Type2 * 4);
          m[p] = i; //step to flags
          nOffset_Type2++;
        }
      }

      // Writes bytes 1-3 of all seven records, so records of disabled slots become black. Byte
      // order: LED2 rainbow G,R,B; LED1 rainbow R,G,B; LED2 B,G,R; LED1 B,R,G.
      for (byte i = 0; i < 7; i++)
      {
        int p = nOffset + 1 + (i * 4);

        if (bRainbow && PanelName == "LED2COLOR_SEQ")
        {
          m[p + 2] = (lc.m_ledPoints[i] as LedColorPoint).R;
          m[p + 1] = (lc.m_ledPoints[i] as LedColorPoint).G;
          m[p + 3] = (lc.m_ledPoints[i] as LedColorPoint).B;
        }
        else if (bRainbow && PanelName == "LED1COLOR_SEQ")
        { 
          m[p + 2] = (lc.m_ledPoints[i] as LedColorPoint).G;
          m[p + 1] = (lc.m_ledPoints[i] as LedColorPoint).R;
          m[p + 3] = (lc.m_ledPoints[i] as LedColorPoint).B;

          m[p + 2 + 0x5F] = (lc.m_ledPoints[i] as LedColorPoint).G;
          m[p + 1 + 0x5F] = (lc.m_ledPoints[i] as LedColorPoint).R;
          m[p + 3 + 0x5F] = (lc.m_ledPoints[i] as LedColorPoint).B;

          m[p + 2 + 0xBE] = (lc.m_ledPoints[i] as LedColorPoint).G;
          m[p + 1 + 0xBE] = (lc.m_ledPoints[i] as LedColorPoint).R;
          m[p + 3 + 0xBE] = (lc.m_ledPoints[i] as LedColorPoint).B;
        }
        else if (PanelName == "LED2COLOR_SEQ")
        { 
          m[p + 1] = (lc.m_ledPoints[i] as LedColorPoint).B;
          m[p + 2] = (lc.m_ledPoints[i] as LedColorPoint).G;
          m[p + 3] = (lc.m_ledPoints[i] as LedColorPoint).R;
        }
        else if (PanelName == "LED1COLOR_SEQ")
        { 
          m[p + 1] = (lc.m_ledPoints[i] as LedColorPoint).B;
          m[p + 2] = (lc.m_ledPoints[i] as LedColorPoint).R;
          m[p + 3] = (lc.m_ledPoints[i] as LedColorPoint).G;

          m[p + 1 + 0x5F] = (lc.m_ledPoints[i] as LedColorPoint).B;
          m[p + 2 + 0x5F] = (lc.m_ledPoints[i] as LedColorPoint).R;
          m[p + 3 + 0x5F] = (lc.m_ledPoints[i] as LedColorPoint).G;

          m[p + 1 + 0xBE] = (lc.m_ledPoints[i] as LedColorPoint).B;
          m[p + 2 + 0xBE] = (lc.m_ledPoints[i] as LedColorPoint).R;
          m[p + 3 + 0xBE] = (lc.m_ledPoints[i] as LedColorPoint).G;
        }
      }

      //Flow
      if (Flow && PanelName == "LED1COLOR_SEQ")
      {
        // Shifts the colours in the two LED1 copies, writing R,G,B in bytes 1-3. With three
        // colours c0,c1,c2, the +0x5F copy becomes c2,c0,c1 and the first three records of the
        // +0xBE copy become c1,c2,c0.
        int p = nOffset + 1 ;

        for (int i = 1; i < nOffset_Type1 + 1; i++)
        {
          if(i == nOffset_Type1 && nOffset_Type1 > 1)
          {

            m[p + 0x5F + 2] = (lc.m_ledPoints[i - 1] as LedColorPoint).G;
            m[p + 0x5F + 1] = (lc.m_ledPoints[i - 1] as LedColorPoint).R;
            m[p + 0x5F + 3] = (lc.m_ledPoints[i - 1] as LedColorPoint).B;

            m[p + 0xBE + 2] = (lc.m_ledPoints[i - 2] as LedColorPoint).G;
            m[p + 0xBE + 1] = (lc.m_ledPoints[i - 2] as LedColorPoint).R;
            m[p + 0xBE + 3] = (lc.m_ledPoints[i - 2] as LedColorPoint).B;


            m[p + 0xBE + 2 + 0x4] = (lc.m_ledPoints[i - 1] as LedColorPoint).G;
            m[p + 0xBE + 1 + 0x4] = (lc.m_ledPoints[i - 1] as LedColorPoint).R;
            m[p + 0xBE + 3 + 0x4] = (lc.m_ledPoints[i - 1] as LedColorPoint).B;
          }
          else
          {
            m[p + 0x5F + 2 + i * 4] = (lc.m_ledPoints[i - 1] as LedColorPoint).G;
            m[p + 0x5F + 1 + i * 4] = (lc.m_ledPoints[i - 1] as LedColorPoint).R;
            m[p + 0x5F + 3 + i * 4] = (lc.m_ledPoints[i - 1] as LedColorPoint).B;

            m[p + 0xBE + 2 + i * 4 + 0x4] = (lc.m_ledPoints[i - 1] as LedColorPoint).G;
            m[p + 0xBE + 1 + i * 4 + 0x4] = (lc.m_ledPoints[i - 1] as LedColorPoint).R;
            m[p + 0xBE + 3 + i * 4 + 0x4] = (lc.m_ledPoints[i - 1] as LedColorPoint).B;
          }
        }
      }
      //Lightvalue
      int pLight = nOffset + 1 ;
      // Brightness goes in the first byte of each enabled slot of both mirrored blocks, which
      // only LED1 has.
      for(int i = 0; PanelName == "LED1COLOR_SEQ" && nOffset_Type1 > i; i++)
      {  
        m[pLight + 0x5F + i * 4] = LightValue;
        m[pLight + 0xBE + i * 4] = LightValue;
      }
      //PollingRate
      m[0x15E] = m[0xFF];
      m[0x1BD] = m[0xFF];



      // Copies the LED 0 count byte into the LED 1 and LED 2 blocks, the same +0x5F and +0xBE
      // copies written above.
      if(bRainbow && PanelName == "LED1COLOR_SEQ")
      {
        m[0x194] = m[0x135];
        m[0x1F3] = m[0x135];
      }
      else if (PanelName == "LED1COLOR_SEQ")
      {
        m[0x169] = m[0x10A];
        m[0x1C8] = m[0x10A];
      }

      return true;
    }
  }
}
