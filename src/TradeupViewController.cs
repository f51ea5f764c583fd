/// <summary>
/// The trade-up contract screen; its Accept and Cancel buttons call ContractManager and then close it.
/// </summary>
public class TradeupViewController : FMGUIViewController<TradeupViewController> {
}
