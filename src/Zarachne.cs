/*
 * Drives a spider-like neutral item. Init takes its color and tuning from ItemData, and
 * TransitionIn scales its lengths and forces by the item scale. Each LateUpdate sweeps an
 * oscillating raycast sensor that paints Nut and Moloch items, reports tail hits, and switches
 * between walking and waiting with matching audio. ExecuteEnemyReaction spawns an explosion and
 * starts a shrink tween. The tween's start throws paint smoke and its end repaints nearby good
 * items.
 */
using UnityEngine;
using Holoville.HOTween;

public class Zarachne : AbstractNeutralItem {

    // Inspector
    public bool DEBUG;
    public GameObject explosionPrefab;
    public GameObject smokePrefab;
    public exSprite paint;
    public GameObject eye;
    public GameObject web;
    public GameObject sensor;
    public float UpwardsModifier;
    public ParticleSystem Particles;
    public float Frequency = 0.02f;
    public int ItemsLayer = 8;
    public int TailsCollidersLayer = 10;
    public float StoppedSpeedFadeIncrement = 0.0002f;
    public float WalkingSpeedFadeIncrement = 0.001f;
    public float StopAreaAngle = 15f;
    public float SensorAngleVariation = 20f;
    public float SensorLength = 90f;
    public float SensorSpeed = 0.08f;
    public float SensorRadius = 10f;
    public float ExplosionRadius = 160f;
    public float ExplosionForce = 200f;
    public int PoisonSmokeAmount = 20;
    public float StartingExplosionRadiusPercent = 0.2f;
    public ForceMode ExplosionForceMode = ForceMode.Impulse;

    /// <summary>
    /// _angRad is the sweep phase, and _angOsc is its cosine, a value from -1 to 1 that drives the
    /// sensor, the ray and the eye together.
    /// </summary>
    private float _angRad, _sweepAngle, _angOsc;
    private Vector3 _localEuler;
    private float _angle;

    private Vector3 _rayEnd;
    private Vector3 _rayDirection;
    private Vector3 _rayOrigin;
    private Ray _ray;
    private RaycastHit[] _hits;
    private int _i;
    private int _hitsAmount;

    private Animation _spiderLooping;
    private exSpriteAnimation _paintLooping;

    private string _walkingMotion = "SPIDER-WALKING";
    private string _dyingMotion = "SPIDER-DYING";
    private string _waitingMotion = "SPIDER-WAITING";

    private bool _willDie;
    private bool _onPauseBlock;

    private float _stopAreaFraction;

    private float _rayOriginDistance = 83f;
    private float _CorrectSensorLength;

    private float _maxEyeMovementX = -5f;
    private float _maxEyeMovementY = 2f;
    private Vector3 _eyePos = Vector3.zero;

    private Color _color;

    /// <summary>
    /// It starts true to match the waiting motion played in TransitionIn, so the first frame
    /// outside the stop zone switches to walking.
    /// </summary>
    private bool _stoppingAnimBlock = true;

    protected override void OnAwake() {
        _paintLooping = transform.GetComponentInChildren<exSpriteAnimation>();
        _spiderLooping = transform.GetComponentInChildren<Animation>();
        _eyePos = eye.transform.localPosition;
        _rayOrigin = new Vector3(0, _rayOriginDistance, 0);
        // The web's oscillator is stopped only in low-performance mode.
        if (Global.LOW_PERFORMANCE) {
            web.GetComponent<Oscillator>().StopOscillator();
        }
        if (Particles) {
            Particles.Stop();
        }
    }
    public override void Init(ItemData itemData) {

        if (Particles) {
            // Particles are kept only for the "White" subtype. Any other subtype stops them and
            // destroys the ParticleSystem component.
            if (itemData.SubType == "White") {
                Particles.Play();
            } else {
                Particles.Stop();
                Destroy(Particles);
            }
        }

        paint.renderCamera = Global.OrthographicCamera;
        // ColorId indexes the combined palette, so it must be 0 to 7, and Colors must already have
        // run Awake.
        var c = Colors.Instance.GetAllMonkeyColors()[itemData.ColorId];
        paint.color = c;
        _color = c;

        SensorSpeed = itemData.SpiderSensorSpeed;
        SensorAngleVariation = itemData.SpiderSensorAngleVariation;

        StoppedSpeedFadeIncrement = itemData.SpiderStoppedSpeedFadeIncrement;
        WalkingSpeedFadeIncrement = itemData.SpiderWalkingSpeedFadeIncrement;

        StopAreaAngle = itemData.SpiderStopAreaAngle;
        _stopAreaFraction = StopAreaAngle / 360f;

        // The base Init runs only after the tuning fields are set.
        base.Init(itemData);

    }
    protected override void TransitionIn() {

        // Calculate correct sensor legth for the item scale
        SensorLength -= SensorRadius;
        // With SensorLength 90, SensorRadius 10 and scale 0.5, the sensor becomes (90 - 10) * 0.5
        // = 40. These values change in place, so this scaling must run once per item.
        SensorLength *= Data.Scl.x;

        // Calculate correct explosion radius and force for the item scale
        ExplosionRadius *= Data.Scl.x;
        ExplosionForce *= Data.Scl.x;

        // Set correct looping distance
        _rayOriginDistance *= Data.Scl.x;

        // Set animations
        _spiderLooping.wrapMode = WrapMode.Loop;
        _paintLooping.playAutomatically = false;
        if (!Global.LOW_PERFORMANCE) {
            Global.SoundFxAudioManager.PlayAudio("SpiderLoop", true, 0, 0);
        }
        Osc.SetSpeedFadeIncrement(WalkingSpeedFadeIncrement, true);
        // Only the waiting motion starts here, and LateUpdate decides when walking begins.
        _spiderLooping.Play(_waitingMotion);

        base.TransitionIn();
    }

    protected override void ExecuteEnemyReaction() {

        Osc.StopOscillator();
        Global.SoundFxAudioManager.StopAudio("SpiderLoop");

        var tweenParams = new TweenParms();
        // After a 0.6 s delay, the tween shrinks the scale to zero over 0.5 s; OnReactionStart
        // fires when it begins and OnReactionComplete when it ends.
        tweenParams.Prop("localScale", new Vector3(0f, 0f, 0f)).Delay(0.6f).Ease(EaseType.EaseInBack).OnStart(OnReactionStart).OnComplete(OnReactionComplete);
        HOTween.To(gameObject.transform, 0.5f, tweenParams);

        // Setting this makes LateUpdate skip its sensor and motion logic while the dying animation
        // plays.
        _willDie = true;

        _spiderLooping.wrapMode = WrapMode.Once;
        _spiderLooping.CrossFade(_dyingMotion, 0.2f);
        SpiderExplosion();

        base.ExecuteEnemyReaction();

    }

    protected override void OnReactionStart() {
        ThrowPoisonSmoke();
        Global.SoundFxAudioManager.PlayOneShotAudio("SpiderExplosion", Vector3.zero, 0.5f, false, 1f);
        base.OnReactionStart();
    }

    protected override void OnReactionComplete() {
        ThrowPoison();
        base.OnReactionComplete();
    }

    public override void DestroyItem() {
        Global.SoundFxAudioManager.StopAudio("SpiderLoop");
        base.DestroyItem();
    }
    private void ThrowPoison() {

        // ExplosionRadius was already scaled in TransitionIn. The mask limits the sphere to the
        // ItemsLayer layer.
        var throwables = Physics.OverlapSphere(transform.position, ExplosionRadius, 1 << ItemsLayer);

        for (int i = 0, l = throwables.Length; i < l; i++) {
            var go = throwables[i].gameObject;
            if (go.CompareTag(ItemTypes.GOODITEMTAG)) {
                var item = go.GetComponent<AbstractGoodItem>();
                // Chameleon items keep their color.
                if(!item.Data.IsChameleon) item.Paint(_itemData.ColorId, false, 0f, true, false);
            }
        }
    }
    private void LateUpdate() {
        if (TimeManager.IsPaused) {
            // The loop is muted only once per pause, and the flag remembers that.
            if (!_onPauseBlock) {
                Global.SoundFxAudioManager.SetVolume("SpiderLoop", 0f, AudioItemState.Playing);
                _onPauseBlock = true;
            }
            return;
        }
        // Pause handling happens above this check so the loop is muted even while the item is dead
        // or dying.
        if (Data == null || Data.IsDead || _willDie) return;
        // Back from a pause, the loop returns to the volume of the current walk or stop.
        if (_onPauseBlock) {
            _onPauseBlock = false;
            Global.SoundFxAudioManager.FadeVolume("SpiderLoop", _stoppingAnimBlock ? 0f : 0.3f, 0.05f, false);
        }
        _localEuler = transform.localRotation.eulerAngles;
        // Negating the spider's Euler angles rotates the web back against the spider's own turn.
        web.transform.localEulerAngles = -_localEuler;
        // The web is counter-rotated even before the item is ready, but sensing starts only once
        // it is.
        if (!Data.IsReady) return;
        // At z 0 this gives 180 degrees, so sin is 0 and cos is -1, which points straight down in
        // local space.
        _angle = Mathf.Deg2Rad * (-_localEuler.z + 180);
        // Ray origin sits _rayOriginDistance units from the spider along that angle; at z 0 with
        // _rayOriginDistance 83 it is 83 units below the local position.
        _rayOrigin = new Vector3(transform.localPosition.x + Mathf.Sin(_angle) * _rayOriginDistance, transform.localPosition.y + Mathf.Cos(_angle) * _rayOriginDistance, 0);
        // Cosine keeps the sweep phase between -1 and 1.
        _angOsc = Mathf.Cos(_angRad);
        _stopAreaFraction = StopAreaAngle / 360f;
        // Stop zone: with StopAreaAngle 15, _stopAreaFraction is about 0.042, so the spider waits
        // whenever the absolute rotation oscillation is above roughly 0.958.
        if ((1 - Tools.FloatAbs(Osc.RotOscillation)) < _stopAreaFraction) {
            if (!_stoppingAnimBlock) {
                _stoppingAnimBlock = true;
                Osc.SetSpeedFadeIncrement(StoppedSpeedFadeIncrement, true);
                _spiderLooping.CrossFade(_waitingMotion, 0.6f);
                Global.SoundFxAudioManager.FadeVolume("SpiderLoop", 0f, 0.05f, false);
            }
        } else {
            if (_stoppingAnimBlock) {
                _stoppingAnimBlock = false;
                _onPauseBlock = false;
                Osc.SetSpeedFadeIncrement(WalkingSpeedFadeIncrement, false);
                _spiderLooping.CrossFade(_walkingMotion, 0.6f);
                Global.SoundFxAudioManager.FadeVolume("SpiderLoop", 0.3f, 0.05f, false);
            }
        }

        // The ray swings by up to SensorAngleVariation degrees on each side of _angle. With 20 and
        // _angOsc at 0.5, it sits 10 degrees off.
        _sweepAngle = _angle + (_angOsc * (Mathf.Deg2Rad * SensorAngleVariation));
        _rayEnd = new Vector3(_rayOrigin.x + Mathf.Sin(_sweepAngle) * SensorLength, _rayOrigin.y + Mathf.Cos(_sweepAngle) * SensorLength, _rayOrigin.z);
        _rayDirection = _rayEnd - _rayOrigin;
        _rayDirection.Normalize();
        _ray = new Ray(_rayOrigin, _rayDirection);

        // Because << binds tighter than |, the mask combines three layers. A ray can hit several
        // colliders, and each one is handled.
        _hits = Physics.RaycastAll(_ray, SensorLength, 1 << Global.ITEMS_LAYER | 1 << Global.TAILS_COLLIDERS_LAYER | 1 << Global.PROJECTILES_LAYER);
        _i = 0; _hitsAmount = _hits.Length;
        while (_i < _hitsAmount) {

            RaycastHit hit = _hits[_i];
            if (hit.collider.CompareTag(ItemTypes.GOODITEMTAG)) {
                var aux = hit.collider.gameObject.GetComponent<Nut>();
                if (aux) aux.Paint(_itemData.ColorId, true, 4.5f);
            }
            if (hit.collider.CompareTag(TailColliders.TAG)) {
                // Tail colliders belong to a child object, so the Tail component is taken from the
                // parent.
                NotifyCollisionWithTail(hit.collider.transform.parent.GetComponent<Tail>());
            }
            if (hit.collider.CompareTag(ItemTypes.NEUTRALITEMTAG)) {
                var aux = hit.collider.gameObject.GetComponent<Moloch>();
                if (aux) aux.Paint(_itemData.ColorId, true, 10f);
            }

            _i++;
        }

        // Turns the sensor visual to follow the same swing as the ray, at the same angle as
        // _sweepAngle's offset but in the opposite sign.
        sensor.transform.localEulerAngles = new Vector3(0, 0, _angOsc * -SensorAngleVariation);

        // The eye shifts sideways by up to 5 units with the sweep and rises by up to 2 at either
        // end of the sweep.
        eye.transform.localPosition = new Vector3(_eyePos.x + _maxEyeMovementX * _angOsc, _eyePos.y + (_maxEyeMovementY * Tools.FloatAbs(_angOsc)), _eyePos.z);

        if (DEBUG) {
            Debug.DrawLine(_rayOrigin, _rayEnd, Color.red);
        }

        // The phase advances per frame, not per second: at 0.08 and scale 1, one full sweep takes
        // about 2π / 0.08 ≈ 79 frames.
        _angRad += SensorSpeed * TimeManager.Scale;

    }
    private void SpiderExplosion() {
        var newPos = transform.position;
        // The explosion's z is 50 less than the spider's.
        newPos.z -= 50f;
        var exp = Instantiate(explosionPrefab) as GameObject;
        var sp = exp.GetComponent<exSprite>();
        var spriteAnimation = exp.GetComponent<exSpriteAnimation>();
        sp.renderCamera = Global.OrthographicCamera;
        sp.color = _color;
        spriteAnimation.PlayDefault();
        exp.transform.parent = transform.parent;
        exp.transform.localPosition = newPos;
        exp.transform.localRotation = transform.localRotation;
    }
    private void ThrowPoisonSmoke() {
        // Smoke puffs are spaced evenly around a circle: 20 puffs give 18-degree steps. Because
        // the loop uses i + 1, the last puff lands at 360 degrees.
        var angle = 360f / PoisonSmokeAmount;
        for (var i = 0; i < PoisonSmokeAmount; i++) {
            var radians = Mathf.Deg2Rad * (angle * (i + 1));
            // Unscaled, the puffs start at 160 * 0.2 = 32 units from the center.
            var xx = gameObject.transform.position.x + Mathf.Cos(radians) * ExplosionRadius * StartingExplosionRadiusPercent;
            var yy = gameObject.transform.position.y + Mathf.Sin(radians) * ExplosionRadius * StartingExplosionRadiusPercent;
            var pos = new Vector3(xx, yy, gameObject.transform.position.z - 50f);
            // 57.29578 converts radians back to degrees, so each puff faces outward along its own
            // angle.
            var smk = (Instantiate(smokePrefab, pos, Quaternion.Euler(new Vector3(0f, 0f, (radians * 57.29578f))))) as GameObject;
            smk.GetComponent<ZarachnePaintSmoke>().Setup(_color);
            smk.name = gameObject.name + "PaintSmoke" + i.ToString();
            // Each puff gets between 0.1 and 1.3 times the force, pushing it out from the spider's
            // position.
            smk.rigidbody.AddExplosionForce(ExplosionForce * UnityEngine.Random.Range(0.1f, 1.3f), gameObject.transform.position, ExplosionRadius, UpwardsModifier, ExplosionForceMode);
        }
    }
    public override Renderer GetRenderer() {
        // The web's renderer stands for the whole item.
        return web.renderer;
    }
}
