/// <summary>
/// Store targets, numbered from 0, with NotSetted as the last value.
/// </summary>
public enum StoreType{
    AppStore,
    GooglePlay,
    AmazonStore,
    BlackBerryWorld,
    WindowsPhoneStore,
    NotSetted
}
