using UnityEngine;

/// <summary>
/// A parameterless callback with no return value.
/// </summary>
public delegate void Dier();

public enum EaseType
{
    /// <summary>
    /// The order here sets each member's int value, so appending is safe but inserting or
    /// reordering changes any stored or serialized values.
    /// </summary>
    bounce,
    //回弹

    InSine,
    //正弦
    InOutSine,
    //正弦 + 围绕
    InOutExpo,
    //Exponential increase
    InOutCirc,
    //正圆 + 围绕
    InQuad,
    // (time/=duration)*time;
    OutQuad,
    //-c * (time/=duration)*(time-2) + b
    InOutQuad,
    //-c * (time/=duration)*(time-2) + b                          
    InOutCubic,
    //time/=duration/2; if (time < 1) return c/2*time*time*time + b;var postTime:float = time-=2; return c/2*(postTime*time*time + 2) + b;
    InOutQuart,
    //time/=duration/2; if (time < 1) return c/2*time*time*time*time + b;var postTime:float = time-=2; return -c/2 * (postTime*time*time*time - 2) + b;
    InQuint,
    //c*(time/=duration)*time*time*time*time + b
    OutQuint,
    //c*((time=time/duration-1)*time*time*time*time + 1) + b
    InOutQuint,

    /// <summary>
    /// The Back curves overshoot past the start or end value before settling.
    /// </summary>
    InBack,
    OutBack,
    InOutBack,
    spring,
    //ElasticLerp/Spring
    Clerp,
    //Circular lerp
    Lerp,
    //Regular
    Nice,
}




/// <summary>
/// 图片的格式
/// </summary>
public enum IMGFormat
{
    /// <summary>
    /// tga
    /// </summary>
    Tga,

    /// <summary>
    /// jpg
    /// </summary>
    Jpg
}

/// <summary>
/// Mega轴
/// </summary>
public enum MegaAxis
{
    X,
    Y,
    Z
}

/// <summary>
/// Mega跟随模式
/// </summary>
public enum MegaFollowMode
{
    Alpha,
    Distance
}

/// <summary>
/// Mega手柄类型
/// </summary>
public enum MegaHandleType
{
    Position,
    Free
}

/// <summary>
/// Mega油管平滑类型
/// </summary>
public enum MegaHoseSmooth
{
    SMOOTHALL,
    SMOOTHNONE,
    SMOOTHSIDES,
    SMOOTHSEGS
}

/// <summary>
/// Mega油管类型
/// </summary>
public enum MegaHoseType
{
    Round,
    Rectangle,
    DSection
}

/// <summary>
/// Mega Loft放松类型
/// </summary>
public enum MegaLoftEaseType
{
    Sine,
    Expo,
    Circ,
    Quad,
    Cubic,
    Quart,
    Quint,
    Back,
    Square,
    Lerp
}

/// <summary>
/// Mega Loft规则类型
/// </summary>
public enum MegaLoftRuleType
{
    Start,
    End,
    Filler,
    Regular,
    Placed
}

/// <summary>
/// Mega Loft类型
/// </summary>
public enum MegaLoftType
{
    Simple,
    Complex,
    Clone,
    CloneRules,
    CloneSimple,
    CloneSpline,
    CloneSplineRules,
    CloneSplineSimple,
    Scatter,
    ScatterSimple,
    ScatterSpline
}

/// <summary>
/// Mega Loft UV原点
/// </summary>
public enum MegaLoftUVOrigin
{
    SplineStart,
    LoftStart
}

/// <summary>
/// Mega重复模式
/// </summary>
public enum MegaRepeatMode
{
    Loop,
    Clamp,
    PingPong
}

/// <summary>
/// Verlet derives velocity from the previous position, while Euler steps an explicit velocity.
/// </summary>
public enum MegaRopeSolverType
{
    Euler,
    Verlet
}

/// <summary>
/// Mega绳索类型
/// </summary>
public enum MegaRopeType
{
    Rope,
    Chain,
    Hose,
    Object
}

/// <summary>
/// Mega步行模式
/// </summary>
public enum MegaWalkMode
{
    Alpha,
    Distance
}

/// <summary>
/// 网格形状类型
/// </summary>
public enum MeshShapeType
{
    Fill,
    Tube,
    Box,
    Ribbon
}

/// <summary>
/// 出售的方式
/// </summary>
public enum SellMode
{
    /// <summary>
    /// Only the two Buyable modes involve a payment, in game coins or through the platform store.
    /// </summary>
    Free,
    BuyableWithInGameCoins,
    BuyableWithRealMoney
}
/// <summary>
/// price is the in-game amount; storePrice is the store's ready-formatted text and storeCurrency
/// its currency code, so only price is used for arithmetic.
/// </summary>
public interface ShopItem
{
    /// <summary>
    /// 购买时需要支付的钱数 
    /// </summary>
    float price
    {
        get;
    }
    /// <summary>
    /// 物品的名字. 
    /// </summary>
    string itemName
    {
        get;
    }
    /// <summary>
    /// 物品的描述信息
    /// </summary>
    string description
    {
        get;
    }
    /// <summary>
    /// 物品的资源图片名称（Resourcess/Icons/文件夹下）
    /// </summary>
    string iconName
    {
        get;
    }
    /// <summary>
    /// 是否可以被购买(或是拥有它) 
    /// </summary>
    bool canBuy
    {
        get;
    }
    /// <summary>
    /// 物品是否已被拥有. 
    /// </summary>
    int owned
    {
        // This is the only settable member, so buying or consuming an item goes through this
        // count; it is an int rather than a flag.
        get;
        set;
    }
    /// <summary>
    /// 物品最大可以拥有的数量（0表示无限制）
    /// </summary>
    int maxOwnable
    {
        // Zero means no limit, so check for zero before comparing owned against this value.
        get;
    }
    /// <summary>
    /// The LOCAL store ID. 
    /// </summary>
    string storeLocalId
    {
        get;
    }
    /// <summary>
    /// 在第三方平台对应的ID(google/apple store) 
    /// </summary>
    string storePlatformId
    {
        get;
    }
    /// <summary>
    /// 在第三方平台的价格（格式化好的）(e.g. "$10.99" or "£10.99") 
    /// </summary>
    string storePrice
    {
        get;
    }
    /// <summary>
    /// 在第三方平台的货币(e.g. "USD", "GBP") 
    /// </summary>
    string storeCurrency
    {
        get;
    }
}

/// <summary>
/// Swipe 方向
/// </summary>
public enum SwipeDirection
{
    horizontal,
    vertical,
    /// <summary>
    /// Used when a swipe is neither mainly horizontal nor vertical.
    /// </summary>
    none
}

namespace AnimationOrTween
{
    /// <summary>
    /// Animation direction -- whether it plays in reverse or not.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The values are signs: -1 plays backwards, 1 forwards, and 0 flips whichever way was last
        /// used, so code may multiply by them.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// 如果游戏对象被dis-able，表示对象播放完动画之后的响应
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Matches Direction's signs: the object is disabled only when a play in that same
        /// direction finishes.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// 如果游戏对象被dis-abled，表示对象播放动画之前的响应
    /// </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }



    /// <summary>
    /// How the tween activates -- via clicks, hovers, or presses
    /// </summary>

    public enum Trigger
    {
        /// <summary>
        /// Plain OnHover, OnPress, OnActivate and OnSelect fire on both states, while the True and
        /// False variants fire only on one edge.
        /// </summary>
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
