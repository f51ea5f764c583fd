using System;

/// <summary>
/// What FMGUIManager needs of a screen: its open and close events, its flags, and a way to close it or
/// turn its input off while another screen is on top.
/// </summary>
public interface IViewController {
    event Action<IViewController> EViewControllerOpened;
    event Action<IViewController> EViewControllerClosed;
    bool DisableOtherUIElements { get; }
    bool CloseOtherActiveViewControllers { get; }
    bool StayOpen { get; }
    void CloseViewController();
    void SetInteraction(bool enable, bool hide);
}
