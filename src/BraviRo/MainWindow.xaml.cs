/*
 * Handles the main window's timers and UI events. Page selections and profile-switch buttons
 * forward to show or switch helpers, a UI timer pushes modified settings to the device, and a
 * listing timer tracks the first attached HID device. A write stores the device's returned data in
 * the per-mode slot and then saves the profile under that mode's name. The listing timer clears
 * cached profile data when no device is present. When the device string changes, it chooses
 * between reconnecting, waiting for an update dialog and starting a firmware upgrade.
 */
namespace BraviRo
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class MainWindow : Window
    {
        private void UpdateToDeviceImmediately(bool UIWrite)
        {
            // Nothing is copied or saved if the write returns false.
            if (MainPage.Functions.WriteProfileData(DevicePath, m_Memory.Mode, m_Memory.getBuffer, ref Memory.ProfileTempData, UIWrite))
            {
                bool result = false;
                // Modes 0, 1 and 2 fill Profile1, Profile2 and Profile3TempData; any other mode
                // copies nothing but still saves. Each slot gets its own new array, so later
                // changes to ProfileTempData do not reach it.
                switch (m_Memory.Mode)
                {
                    case 0:
                        Memory.Profile1TempData = new byte[Memory.ProfileTempData.Length];
                        for (int i = 0; i < Memory.ProfileTempData.Length; i++)
                        {
                            Memory.Profile1TempData[i] = Memory.ProfileTempData[i];
                        }

                        break;
                    case 1:
                        Memory.Profile2TempData = new byte[Memory.ProfileTempData.Length];
                        for (int i = 0; i < Memory.ProfileTempData.Length; i++)
                        {
                            Memory.Profile2TempData[i] = Memory.ProfileTempData[i];
                        }

                        break;
                    case 2:
                        Memory.Profile3TempData = new byte[Memory.ProfileTempData.Length];
                        for (int i = 0; i < Memory.ProfileTempData.Length; i++)
                        {
                            Memory.Profile3TempData[i] = Memory.ProfileTempData[i];
                        }

                        break;
                }

                // The out result is not checked here.
                saveProfile(Project.ProfileNameByMode[m_Memory.Mode], ref m_Memory.Profile, out result);

            }
        }

        private void PageDPI_Selected(object sender, RoutedEventArgs e)
        {
            this.ShowPage_DPI();
        }

        private void PageKEY_Selected(object sender, RoutedEventArgs e)
        {
            this.ShowPage_KEY();
        }

        private void PageLED_Selected(object sender, RoutedEventArgs e)
        {
            this.ShowPage_LED();
        }

        private void Clicked_ShowPM(object sender, RoutedEventArgs e)
        {
            this.ShowPMDialog(null);
        }

        private void Advanvced_Selected(object sender, SelectionChangedEventArgs e)
        {
            this.ShowSubPage_Advance();
        }

        private void Mode1Switch_Clicked(object sender, RoutedEventArgs e)
        {
            // Buttons pass the zero-based mode index, so the second button selects mode 1.
            this.SwitchProfile(0, true);
        }

        private void Mode2Switch_Clicked(object sender, RoutedEventArgs e)
        {
            this.SwitchProfile(1, true);
        }

        private void Mode3Switch_Clicked(object sender, RoutedEventArgs e)
        {
            this.SwitchProfile(2, true);
        }

        private void UIX_Tick(object sender, EventArgs e)
        {
            if (m_Memory.IsModified)
            {
                // Writes only when the memory reports a change.
                this.UpdateToDeviceImmediately(UIWrite);
            }

            // UIWrite is reset to true after every tick, so a false value affects at most the next
            // write.
            UIWrite = true;
        }

        private void ListDevice_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before listing, and no path in this method starts it again.
            ListDevice.Stop();
            DeviceList = MainPage.HIDFunction.ListForHidDevice();

            if (DeviceList != null)
            {
                // Only the first entry of DeviceList[1] is used below. With no entries, the
                // remembered device and all cached profile buffers are cleared, so the next device
                // found counts as new.
                if (DeviceList[1].Count == 0)
                {
                    OLDDevice = string.Empty;
                    Memory.ProfileTempData = null;
                    Memory.Profile1TempData = null;
                    Memory.Profile2TempData = null;
                    Memory.Profile3TempData = null;

                    // During a firmware update, owned windows are closed and polling drops to one
                    // second. CloseFWWindowFlag marks that the next device seen should finish the
                    // update.
                    if (MainPage.Define.FirmwareUpdateFlag)
                    {
                        WindowCollection openWins = this.OwnedWindows;

                        for (int i = 0; i < openWins.Count; i++)
                        {
                            openWins[i].Close();
                        }

                        MainPage.Define.ListDelay = 1;
                        ListDevice.Interval = new TimeSpan(0, 0, 0, MainPage.Define.ListDelay, 0);
                        this.CloseFWWindowFlag = true;
                    }

                    if (this.IsVisible)
                    {
                        this.DeviceConnected();
                    }

                    return;
                }

                // Nothing happens while the first device's string matches the one last recorded.
                if (OLDDevice != DeviceList[1][0].ToString())
                {
                    IcGM.scaningConnectedDevices();
                    
                    MainPage.Define.ListDelay = 1;
                    ListDevice.Interval = new TimeSpan(0, 0, 0, MainPage.Define.ListDelay, 0);

                    // Branches are checked in order: visible window, then finished firmware-window
                    // close, then completed update, then the hidden-window case.
                    if (this.IsVisible)
                    {
                        OLDDevice = DeviceList[1][0].ToString();
                        this.DeviceConnected();
                        return;
                    }
                    else if (this.CloseFWWindowFlag)
                    {
                        OLDDevice = DeviceList[1][0].ToString();
                        this.CloseFWWindowFlag = false;
                        MainPage.Define.FirmwareUpdateFlag = false;
                        this.DeviceConnected();
                        return;

                    }
                    else if (this.FWUpdateDone)
                    {
                        WindowCollection allWin = this.OwnedWindows;
                        for (int i = 0; i < allWin.Count; i++)
                        {
                            // While a window titled "DlgUpdate" is open, OLDDevice stays
                            // unchanged, so the device is treated as new on a later tick.
                            if (allWin[i].Title == "DlgUpdate")
                            {
                                return;
                            }
                        }

                        OLDDevice = DeviceList[1][0].ToString();
                        this.FWUpdateDone = false;
                        this.DeviceConnected();
                        return;
                    }

                    if (OLDDevice != DeviceList[1][0].ToString())
                    {
                        WindowCollection openWins = this.OwnedWindows;
                        // The count is taken before closing, so it records whether any owned
                        // windows were open.
                        int winCount = openWins.Count;
                        for (int i = 0; i < openWins.Count; i++)
                        {
                            openWins[i].Close();
                        }

                        OLDDevice = DeviceList[1][0].ToString();
                        DevicePath = DeviceList[1][0].ToString();

                        // After starting the upgrade, OLDDevice is emptied so the device is seen
                        // as new once the upgrade is over. With no newer firmware and no windows
                        // open, DevicePath is updated but DeviceConnected is not called.
                        if (MainPage.Functions.isNewerFirmwareVersionExist(DevicePath))
                        {
                            this.UpgradingFirmware();
                            this.OLDDevice = string.Empty;
                            return;
                        }
                        else if (winCount != 0)
                        {
                            this.DeviceConnected();
                            return;
                        }
                    }
                }
            }
        }


    }
}
