/*
 * Drives a liquid-style fill bar. Percent is clamped to the MinPercent to MaxPercent range, and
 * Tools.GetFloatInRange turns it into a sprite height between MinSize and MaxSize. A top cap
 * sprite is kept on the bar's upper edge. StartBarUpdate plays the looping bubble and liquid-top
 * animations and starts the UpdateBarSprite coroutine. That coroutine eases the height, offset and
 * cap position toward their targets every frame and speeds up the animations as Percent grows.
 * Only the Y axis changes size; with X or Z, only the animation speed follows Percent.
 */
using System.Collections;
using UnityEngine;

public class PercentBar : MonoBehaviour
{
    public enum Axis
    {
        X,
        Y,
        Z
    };

    public Transform Bar;
    public Transform BarTop;
    public float Percent;
    public float MaxPercent = 1.0f;
    public float MinPercent;
    public float MaxSize;
    public float MinSize;
    public Axis BarAxis = Axis.Y;
    public float LerpFactor = 0.1f;

    private exSprite _barSprite;
    private exSprite _barTopSprite;
    private exSprite _barTopBackSprite;
    private exSprite _barBubbleSprite;
    /// <summary>
    /// Reused target values: _offset holds the half-height offset, and _barTopPosition holds where
    /// BarTop should end up.
    /// </summary>
    private Vector2 _offset = Vector2.zero;
    private Vector3 _barTopPosition = Vector3.zero;
    // Cache variables
    private Vector3 _barTopStartPosition = Vector3.zero;
    /// <summary>
    /// Keeps the coroutine looping while true; StopBarUpdate clears it.
    /// </summary>
    private bool _running = false;
    private float _barAnimationSpeed = 0;

    /// <summary>
    /// Needs a child named InkBarBubbles under this object, a child named LiquidTopBack under
    /// BarTop, and an object tagged with the orthographic camera tag. The base animation speed is
    /// read once here for the speed formula in UpdateBarSprite.
    /// </summary>
    void Awake()
    {
        _barSprite = Bar.GetComponent<exSprite>();
        _barTopStartPosition = _barTopPosition = BarTop.localPosition;
        _barSprite.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;

        _barBubbleSprite = base.transform.FindChild("InkBarBubbles").GetComponent<exSprite>();
        _barTopSprite = BarTop.GetComponent<exSprite>();
        _barTopBackSprite = BarTop.transform.FindChild("LiquidTopBack").GetComponent<exSprite>();

        _barBubbleSprite.renderCamera = _barTopSprite.renderCamera = _barTopBackSprite.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;

        _barAnimationSpeed = _barTopSprite.GetComponent<exSpriteAnimation>().defaultAnimation.speed;
    }

    public exSprite GetBarTopSprite()
    {
        return _barTopSprite;
    }

    public exSprite GetBarTopBackSprite()
    {
        return _barTopBackSprite;
    }

    public void ResetBar()
    {
        Percent = 0;

        _barSprite.offset = Vector2.zero;
        _barSprite.height = 0;
        BarTop.localPosition = _barTopStartPosition;

        _barBubbleSprite.spanim.Stop();
        _barTopSprite.spanim.Stop();
        _barTopBackSprite.spanim.Stop();

        _barBubbleSprite.color = new Color(255, 255, 255, 0);
    }

    /// <summary>
    /// Stops any earlier loop before starting a new one, so only one coroutine updates the bar. The
    /// string form of StartCoroutine is used because StopCoroutine can stop only such coroutines by
    /// name.
    /// </summary>
    public void StartBarUpdate(bool reset = false)
    {
        if (_running)
            StopCoroutine("UpdateBarSprite");

        if (reset)
            ResetBar();

        _running = true;

        _barBubbleSprite.color = new Color(255, 255, 255, 255);

        _barBubbleSprite.spanim.Play("InkBarBubblesLoop");
        _barTopSprite.spanim.Play("InkBarLiquidTopLoop"); 
        _barTopBackSprite.spanim.Play("InkBarLiquidTopLoop");

        _barBubbleSprite.spanim.GetCurrentAnimation().speed = 1.0f;
        _barTopSprite.spanim.GetCurrentAnimation().speed = 1.0f;
        _barTopBackSprite.spanim.GetCurrentAnimation().speed = 1.0f;

        StartCoroutine("UpdateBarSprite");
    }

    public void StopAnimations()
    {
        if(_barBubbleSprite && _barBubbleSprite.spanim)
            _barBubbleSprite.spanim.Stop();

        if(_barTopSprite && _barTopSprite.spanim)
            _barTopSprite.spanim.Stop();

        if(_barTopBackSprite && _barTopBackSprite.spanim)
            _barTopBackSprite.spanim.Stop();
    }

    public void StopBarUpdate()
    {
        _running = false;
        StopCoroutine("UpdateBarSprite");
    }

    public void SkipTo(float percent)
    {
        // Clamps the value: with MinPercent 0 and MaxPercent 1, 1.3 becomes 1 and -0.2 becomes 0.
        Percent = percent < MinPercent ? MinPercent : percent > MaxPercent ? MaxPercent : percent;

        // Unlike the coroutine, this sets height, offset and cap position at once, then restarts
        // the loop. If _running is false, the restarted loop exits on its first check.
        StopCoroutine("UpdateBarSprite");

        if (BarAxis == Axis.Y)
        {
            _barSprite.height = Tools.GetFloatInRange(MinSize, MaxSize, Percent);
            // The offset is half the height, and BarTop sits at the bar's y plus the full height,
            // rounded to a whole unit.
            _offset.y = _barSprite.height * 0.5f;
            _barSprite.offset = _offset;
            _barTopPosition.y = Mathf.Round(Bar.localPosition.y + _barSprite.height);
            BarTop.localPosition = _barTopPosition;
        }
        
        StartCoroutine("UpdateBarSprite");
    }

    IEnumerator UpdateBarSprite()
    {
        while( _running )
        {
            if (_barSprite)
            {
                Percent = Percent < MinPercent ? MinPercent : Percent > MaxPercent ? MaxPercent : Percent;

                if (BarAxis == Axis.Y)
                {
                    // Each frame closes LerpFactor of the remaining gap: from height 0 toward 100
                    // at 0.1, the height goes 10, then 19, then 27.1.
                    _barSprite.height = Mathf.Lerp(_barSprite.height, Tools.GetFloatInRange(MinSize, MaxSize, Percent), LerpFactor);
                    _offset.y = _barSprite.height * 0.5f;
                    _barSprite.offset = Vector2.Lerp(_barSprite.offset, _offset, LerpFactor);
                    _barTopPosition.y = Mathf.Round(Bar.localPosition.y + _barSprite.height);
                    BarTop.localPosition = Vector3.Lerp(BarTop.localPosition, _barTopPosition, LerpFactor);
                }

                // For example, a base speed of 1 and Percent 0.5 give 0.5 + 1 = 1.5.
                float speed = (_barAnimationSpeed * 0.5f) + Percent * 2;

                if (_barTopSprite && _barTopSprite.spanim)
                {
                    _barTopSprite.spanim.GetCurrentAnimation().speed = speed;
                }

                if (_barTopBackSprite && _barTopBackSprite.spanim)
                {
                    _barTopBackSprite.spanim.GetCurrentAnimation().speed = speed;
                }

                if (_barBubbleSprite && _barBubbleSprite.spanim)
                {
                    _barBubbleSprite.spanim.GetCurrentAnimation().speed = speed;
                }

                // The loop stops once Percent reaches the maximum and the top cap, which follows
                // the bar size, has reached its place.
                if (Mathf.Approximately(Percent, MaxPercent) && Mathf.Approximately(BarTop.localPosition.y, _barTopPosition.y))
                {
                    StopBarUpdate();
                    Percent = MaxPercent;
                }
            }

            // Waits one frame between iterations.
            yield return null;
        }
    }
}
