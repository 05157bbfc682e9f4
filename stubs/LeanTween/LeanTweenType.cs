// Stand-in for LeanTween's LeanTweenType (the easing curves a tween can use).
public enum LeanTweenType
{
    notUsed,
    linear,
    easeOutQuad,
    easeInQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeOutQuint,
    easeInSine,
    easeInOutSine,
    easeInBack,
    easeOutBack,
    punch
}
