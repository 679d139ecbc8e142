/*
 * Shared enums used by menus, buttons, tools, the shop and the tutorial. Most members carry
 * explicit numbers, so a member's value stays fixed if others are added after it. ShopCategory and
 * StoreState rely on declaration order instead.
 */
using UnityEngine;

/// <summary>
/// Page numbering does not match MenuState. For example, ModelingPage is 1 here but Modeling is 2
/// there, so converting between the two enums needs an explicit mapping rather than a cast.
/// </summary>
public enum eMenuPages
{
    MainMenuPage = 0,
    ModelingPage = 1,
    PaintingPage = 2,
    CollectionPage = 3,
    ShopPage = 4,
    ItemsSelector = 5,
    AboutPage = 6,
    BurnPage = 7,
    SellPage = 8,
    EmailBox = 9,
    PhotoPage = 10,
    ComunitySendPage = 11,
    GalleryControlPage = 12,
    GalleryPhotoFramePage = 13,
    PremimContetPage = 14,
    PortalWelcomePage = 15,
    ShareWelcomePage = 16,
    QuestesPage = 17,
    SelectLanguagePage = 18
};


/// <summary>
/// NIC is the last value, 6, and sits after every named theme.
/// </summary>
public enum Themes
{
    Gniecenie = 0,
    Wypalanie = 1 ,
    Malowanie = 2,
    Kolekcja = 3,
    Aukcja = 4,
    Photo = 5,
    NIC = 6
};

/// <summary>
/// None is 0, so a default-initialised field of this type reads as None.
/// </summary>
public enum MalowanieMode
{
    None = 0,
    Farby = 1,
    Wzorki = 2,
    Uszy = 3,
    Material = 4
};


/// <summary>
/// Values run without gaps from 0 to 88. A new member should take 89 so that no existing number
/// shifts.
/// </summary>
public enum Buttons
{
    UstawMnie = 0,
    Create = 1,
    YourCollection = 2,
    Shop = 3,
    MainMenu = 4,
    Reset = 5,
    GlinkaSelector = 6,
    Yes = 7,
    No = 8,
    Undo = 9,
    Burn = 10,
    About = 11,
    BurnDone = 12,
    Buy = 13,
    BrushesSelector = 14,
    ColorsSelector = 15,
    Auction = 16,
    Email = 17,
    SellDone = 18,
    Ready = 19,
    Order = 20,
    Back = 21,
    SellIt = 22,
    EmailBox = 23,
    NextMail = 24,
    PrevMail = 25,
    SellOrdered = 26,
    DEBUGDELETE = 27,
    DEBUGBONUS = 28,
    DEBUGALLITEMS = 29,
    Facebook = 30,
    Comunity = 31,
        OrnametSelector = 32,
        FacebookFeed = 33 ,
        FacebookPhoto = 34,
        PottryPage = 35,
        OnlineHelp = 36,
        SwitchUser = 37,
            LoginSucesful = 38,
            MoreGames = 39,
        BuyFull = 40,
        Gallery = 41,
        ExitGallery = 42,
        TakePhoto = 43,
        AcceptPhoto = 44,
        DiscardPhoto = 45,
        QuitGame = 46,
        PremiumContent = 47,
        GameCenter = 48,
        AdresWWW = 49,
        LanguageMenuButton = 50,
        LanguageButtonEN = 51,
        LanguageButtonFR = 52,
        LanguageButtonIT = 53,
        LanguageButtonPL = 54,
        LanguageButtonDE = 55,
        LanguageButtonCN = 56,
        LanguageButtonJP = 57,
        LanguageButtonES = 58,
        ChangeBackground = 59,
        GameCenter_Achievements = 60,
        News = 61,
        TakePhoto2 = 62,
        RestoreTransactions = 63,
        TutorialDone = 64,
        PrintShop = 65,
        ExitWelcomePRINT = 66,
        ShowHelpPRINT = 67,
        PrintPRINT = 68,
        Size0PRINT = 69,
        Size1PRINT = 70,
        Size2PRINT = 71,
        SculpteoPrintPRINT = 72,
        ImaterializePrintPRINT = 73,
        ExitPrintingPRINT = 74,
        ManualPRINT = 75,
        FAQPRINT = 76,
        SharePhoto = 77,
        Quest = 78,
        AcceptQuest = 79,
        MuteSound = 80,
        DestroyPot = 81,
        LanguageButtonRU = 82,
/// <summary>
/// The value is 83, between LanguageButtonRU at 82 and Logout at 84, even though the name does not
/// follow the other language buttons' pattern.
/// </summary>
LanguageButton10 =83,
    Logout =84,
    PotteryPageHotPot =85,
    LanguageButtonKR=86,
    LanguageButtonPT =87,
    LanguageButtonAR =88
};

public enum SelectorButtonMode
{
    SelectMaterial = 0,
    SelectShopCategory = 1,
    SelectShopItem = 2,
    CollectionItem = 3,
    SelectMaterialCategory = 4,
    SelectGlinka=5
};


/// <summary>
/// Repeats the print-page names from Buttons but numbers them from 0. ExitWelcomePRINT is 0 here
/// and 66 in Buttons, so an int taken from one enum does not name the same button in the other.
/// </summary>
public enum eButtonID
{
    ExitWelcomePRINT = 0,
    ShowHelpPRINT = 1,
    PrintPRINT = 2,
    Size0PRINT = 3,
    Size1PRINT = 4,
    Size2PRINT = 5,
    SculpteoPrintPRINT = 6,
    IMaterializePrintPRINT = 7,
    ExitPrintingPRINT = 8,
    ManualPRINT = 9
};


/// <summary>
/// Demo and UnDemo follow Reset as 6 and 7.
/// </summary>
public enum ToolMode
{
    None = 0,
    Gniecenie = 1,
    Wyciaganie = 2,
    Malowanie = 3,
    Wypalanie = 4,
    Reset = 5,
    Demo = 6,
    UnDemo = 7
    
};

/// <summary>
/// Done is the only member and equals 3. Any other tutorial step exists only as a plain int.
/// </summary>
public enum TutorialState
{
    Done = 3
};



/// <summary>
/// In both this enum and eLepyHorizontal, 0 is NieLep, so a default value means neither direction.
/// </summary>
public enum eLepyVertical
{
    NieLep = 0,
    Gora = 1,
    Dol = 2
};

public enum eLepyHorizontal
{
    NieLep = 0,
    Lewo = 1,
    Prawo = 2
};

/// <summary>
/// Only two states, so code can alternate between waiting for a twist and waiting for a stop.
/// </summary>
public enum TwistState
{
    waitingForTwist = 0,
    waitingForStop = 1
}

public enum eEventType
{
    Show = 0,
    Hide = 1,
    ShowRuler = 2,
    UnlockButtons = 3,
    Move = 4
};

/// <summary>
/// No explicit values, so each member's number is its position. None is 0, All is 18, Dummy is 19
/// and WzorkiPolish is 20. Inserting a member anywhere shifts every later number.
/// </summary>
public enum ShopCategory 
{
    None,
    Glinki,
    Farby,
    WzorkiBasic,
    WzorkiAfrican,
    WzorkiAztec,
    WzorkiCeltic,
    WzorkiChinese,
    WzorkiEgyptian,
    WzorkiGreek,
    WzorkiIndian,
    WzorkiJapanese,
    WzorkiMedival,
    WzorkiMoorish,
    WzorkiKids,
    WzorkiNativeAmerican,
    WzorkiNeanderthal,
    Ornaments,
    All,
    Dummy,
    WzorkiPolish,
    WzorkiIslamic,
    WzorkiHindi,
    WzorkiBasicII,
    WzorkiGradient,
    WzorkiModern,
    WzorkiPro
};



/// <summary>
/// None is 0 and MainMenu is 1, so a zeroed state means no menu rather than the main menu.
/// </summary>
public enum MenuState
{
    None = 0,
    MainMenu = 1,
    Modeling = 2,
    Collection = 3,
    Shop = 4,
    ItemsSelector = 5,
    ResetYESNO = 6,
    BurnYESNO = 7,
    Painting = 8,
    About = 9,
    Burn = 10,
    SellYESNO = 11,
    Auction = 12,
    ReadyYESNO = 13,
    OrderPreview = 14,
    EmailBox = 15,
    PhotoPage = 16,
    PotteryPageSend = 17,
    GalleryControl = 18,
    GalleryPhotoFrame = 19,
    PremiumContent = 20,
    News = 21,
    PortalWelcome = 22,
    ShareWelcome = 23,
    Quests = 24,
    PotteryPageSendSuccess = 25,
        SelectLanguage= 26
};


/// <summary>
/// Stan przycisku przewinięcia sklepu (lekki-lepki)
/// </summary>
enum StoreState
{
    /// <summary>
    /// Values are implicit: inactive 0, enter 1, active 2, exit 3.
    /// </summary>
    inactive,
    enter,
    active,
    exit

};
