/*
 * Moves a cart along a chain of TrackPiece objects. Each Update interpolates it over one segment
 * at a time, in a straight line or along a computed arc around a curved piece. When it runs out of
 * track, it plays a rotation, then flips its facing, particle offset and collider. Start snaps
 * currentTrack to the nearest piece, and moveTrigger (via MoveAlongTracks) begins a run. Each
 * frame the flags moving, rotating, stuck, slow and destroying decide which branch of Update runs,
 * and they drive the particle systems and Animator parameters at the end of Update.
 */
using UnityEngine;

[SelectionBase]
public class DrillCart : MonoBehaviour
{
      [HideInInspector]
      public bool moving; //whether or not this thing is moving
      [HideInInspector]
      public bool rotating;   //whether or not this thing is spinning its chair

      /// <summary>
      /// Duration in seconds of one segment before the decaying speed modifier is applied.
      /// </summary>
      public float moveTime = 1; //how long it takes to get from track to track
      /// <summary>
      /// Segment endpoints for straight moves; on a curve targetPos instead holds the arc's pivot
      /// point.
      /// </summary>
      public Vector3 startPos = Vector3.zero;
      public Vector3 targetPos = Vector3.zero;

      /// <summary>
      /// While set, Update does not advance the cart, the stuck particles play and the animator
      /// runs at reduced speed.
      /// </summary>
      public bool stuck;
      /// <summary>
      /// Slows segment progress to a quarter, or a fifth while destroying, and shows drill
      /// particles when not destroying.
      /// </summary>
      public bool slow;

      /// <summary>
      /// Seconds into the current segment; any overshoot carries into the next segment.
      /// </summary>
      public float moveTimer;
      public float rotateTime = 2; //time it takes to spin chair
      public float rotateTimer;

      /// <summary>
      /// Polled by Update when the cart is neither moving nor rotating; it is consumed once and
      /// starts MoveAlongTracks.
      /// </summary>
      public bool moveTrigger;

      private Animator _anim;

      public TrackPiece currentTrack;   //track this drill is on

      /// <summary>
      /// Toggled by Flip; when set, the cart faces opposite to its direction of travel.
      /// </summary>
      private bool backwards;

      //Particles storage
      private ParticleSystem[] _particles;
      private GameObject _particleParent;
      private bool _particlesEnabled;

      //Stuck Particles
      private ParticleSystem[] _stuckParticles;
      private GameObject _stuckParticleParent;
      private bool _stuckParticlesEnabled;

      //Audio
      private AudioSource _audioSource;

      //Smart Drilling
      private float _moveTimeModifier = 1;
      /// <summary>
      /// The modifier is subtracted from moveTime, so a start value of 0.75 with moveTime 1 makes
      /// the first segment take 0.25 s, while -0.75 (starting stuck) makes it 1.75 s; it then
      /// decays by half of itself per second toward zero.
      /// </summary>
      private float _fastMoveAmount = 0.75f;
      private float _moveResistance = 0.5f;

      //Timer for circling if we're out of space
      public float _stopTimer = 2;

      public bool destroying; //whether the drill is destroying a wall or not

      public bool flipOnStart; //starts out backwards

      //Curve variables
      private Vector3 _startDir, _endDir;
      private float _startRad, _endRad;
      private Vector3 _curvePoint1, _curvePoint2, _curveEnd;
      /// <summary>
      /// A curved segment spends the first 0.25 of its progress reaching _curvePoint1, the middle
      /// 0.5 on the arc, and the last 0.25 leaving toward _curveEnd.
      /// </summary>
      private float _midValue = 0.5f;
      /// <summary>
      /// Fraction used to pull arc entry/exit points toward the corner and to place the pivot.
      /// </summary>
      private float _turnRadius = 0.3f;
      /// <summary>
      /// Progress past 1 - 0.36 = 0.64 ends a curve early when another curve follows, and the next
      /// curve then starts with moveTimer at 0.36.
      /// </summary>
      private float _curveCutoff = 0.36f;
      /// <summary>
      /// True while the current segment follows an arc, so the position code uses the curve fields
      /// instead of startPos/targetPos.
      /// </summary>
      private bool _lastTrackWasCurved;

      //Put new direction vector in now
      private int _correctionUpdates;

      private void Awake()
      {
            // Animator and AudioSource are cached once; Update uses _anim every frame without a
            // null check.
            _anim = GetComponentInChildren<Animator>();
            _anim.logWarnings = false;
            _audioSource = GetComponent<AudioSource>();

            var particleTransform = transform.Find("DrillParticles");
            if (particleTransform)
            {
                  _particleParent = particleTransform.gameObject;
                  _particles = _particleParent.GetComponentsInChildren<ParticleSystem>();
                  // Particles start hidden; EnableParticles reactivates them only while slow.
                  DisableParticles();
            }

            particleTransform = transform.Find("StuckParticles");
            if (particleTransform)
            {
                  _stuckParticleParent = transform.Find("StuckParticles").gameObject;
                  _stuckParticles = _stuckParticleParent.GetComponentsInChildren<ParticleSystem>();
                  DisableStuckParticles();
            }
      }

      // Use this for initialization
      void Start()
      {
            if (flipOnStart)
            {
                  Flip();
                  _anim.Play("Drill_Cart_Inactive_Backwards");
            }

            // Picks the TrackPiece whose position is closest to the cart, starting the comparison
            // from the first one found.
            TrackPiece[] tracks = GameObject.FindObjectsOfType<TrackPiece>();
            currentTrack = tracks[0];

            float distance = Vector3.Distance(transform.position, tracks[0].transform.position);
            foreach (TrackPiece tp in tracks)
            {
                  float tmpDist = Vector3.Distance(transform.position, tp.transform.position);
                  if (tmpDist < distance)
                  {
                        currentTrack = tp;
                        distance = tmpDist;
                  }
            }
      }

      // Update is called once per frame
      void Update()
      {
            // Three exclusive states: advancing along track, counting down a chair rotation, or
            // idle waiting for moveTrigger.
            if (moving && !stuck)
            {
                  float deltatime = Time.deltaTime;

                  if (slow)
                  {
                        if (!destroying)
                        {
                              deltatime /= 4;
                        }
                        else
                        {
                              deltatime /= 5;
                              // The give-up countdown uses unscaled frame time, so with the
                              // default 2 s the cart stops as stuck after about two real seconds
                              // of slow destroying.
                              _stopTimer -= Time.deltaTime;
                              if (_stopTimer <= 0)
                              {
                                    moving = false;
                                    stuck = true;
                                    _anim.SetTrigger("PowerOff");
                                    _anim.speed = 1;
                              }
                        }
                  }

                  if (currentTrack.IsCurved)
                  {
                        // Curved pieces take twice as long, stacking with the slow divisor, e.g. a
                        // fifth times a half gives a tenth of normal speed.
                        deltatime *= 0.5f;
                  }

                  moveTimer += deltatime;

                  //drill smarts
                  if (_moveTimeModifier != 0)
                  {
                        // Exponential decay toward zero; it snaps to 0 once within 0.01 so it does
                        // not shrink forever.
                        float change = (_moveTimeModifier * _moveResistance) * Time.deltaTime;
                        _moveTimeModifier -= change;
                        if (change > 0 && _moveTimeModifier < 0.01f || change < 0 && _moveTimeModifier > -0.01f)
                              _moveTimeModifier = 0;
                  }
                  Vector3 lastPosition = transform.position;

                  //move position until move time is exceeded, then go to next track piece

                  float tmp = moveTimer / (moveTime - _moveTimeModifier);
                  if (!_lastTrackWasCurved)
                  {
                        transform.position = Vector3.Lerp(startPos, targetPos, tmp);
                  }
                  else
                  {
                        float sec = (1 - _midValue) / 2f;
                        // When a second curve follows, the segment is cut short at 64% so
                        // consecutive arcs join without the straight exit leg.
                        if (currentTrack.nextTrack && currentTrack.nextTrack.IsCurved && tmp > (1f - _curveCutoff))
                        {
                              moveTimer = moveTime;
                        }

                        if (tmp < sec)
                        {
                              transform.position = Vector3.Lerp(startPos, _curvePoint1, tmp / sec);
                        }
                        else if (tmp > _midValue + sec)
                        {
                              if (currentTrack.nextTrack && currentTrack.nextTrack.IsCurved)
                              {
                                    moveTimer = moveTime;
                              }
                              else
                              {
                                    transform.position = Vector3.Lerp(_curvePoint2, _curveEnd, (tmp - (sec + _midValue)) / sec);
                              }
                        }
                        else
                        {
                              // Middle half of the segment: both direction and radius from the
                              // pivot are interpolated, tracing the arc from _curvePoint1 to
                              // _curvePoint2.
                              float t = (tmp - sec) / _midValue;
                              float cRad = Mathf.Lerp(_startRad, _endRad, t);
                              Vector3 cDir = Vector3.Lerp(_startDir, _endDir, t).normalized;
                              transform.position = targetPos + (cDir * cRad);
                        }
                  }

                  Quaternion targetRotation;
                  // Facing comes from this frame's displacement, reversed when backwards so the
                  // cart drives in reverse.
                  if (!backwards)
                        targetRotation = Quaternion.LookRotation(transform.position - lastPosition);
                  else
                        targetRotation = Quaternion.LookRotation(lastPosition - transform.position);


                  

                  // Small heading errors are smoothed by blending halfway each frame; a larger
                  // error snaps only after five such frames, and the counter is reset only by that
                  // snap.
                  if (Quaternion.Angle(transform.rotation, targetRotation) < 90)   //don't adjust direction if cart is within 90* of correct direction
                  {
                        transform.rotation = Quaternion.Lerp(targetRotation, transform.rotation, 0.5f);
                  }
                  else
                  {
                        _correctionUpdates++;
                        if (_correctionUpdates >= 5)
                        {
                              if (_correctionUpdates >= 5)
                              {
                                    transform.rotation = targetRotation;
                                    _correctionUpdates = 0;
                              }
                        }
                  }

                  // Segment complete: the leftover time is kept in moveTimer, then the next
                  // segment is chosen.
                  if (moveTimer >= moveTime - _moveTimeModifier)
                  {
                        moveTimer -= moveTime - _moveTimeModifier;
                        if (currentTrack.nextTrack)
                        {
                              // Resolves the following piece's own nextTrack so the
                              // IsCurved/nextTrack checks below can look two pieces ahead.
                              currentTrack.nextTrack.GetNextTrack();
                              if (!currentTrack.nextTrack.IsCurved)
                              {
                                    // Leaving an arc: the curve's segment already ended at the
                                    // piece after the curved one, so currentTrack first steps past
                                    // the curved piece.
                                    if (_lastTrackWasCurved)
                                    {
                                          currentTrack = currentTrack.nextTrack;
                                          currentTrack.GetNextTrack();

                                          if (currentTrack.nextTrack)
                                                currentTrack.nextTrack.GetNextTrack();

                                          _lastTrackWasCurved = currentTrack.IsCurved;
                                    }

                                    if (currentTrack.nextTrack)
                                    {
                                          if (currentTrack.nextTrack.IsCurved)
                                          {
                                                PrepareToMoveCurved();
                                          }
                                          else
                                          {
                                                currentTrack = currentTrack.nextTrack;
                                                currentTrack.GetNextTrack();

                                                _lastTrackWasCurved = currentTrack.IsCurved;

                                                // Straight segments start from where the cart
                                                // actually is, not from the track centre, so any
                                                // offset left by a curve is blended out.
                                                startPos = transform.position;
                                                targetPos = GetTargetPosition(currentTrack);
                                                _lastTrackWasCurved = false;

                                          }
                                    }
                              }
                              else
                              {
                                    PrepareToMoveCurved();
                              }
                        }
                        else if (!rotating && !destroying)
                        {
                              moving = false;
                              if (_audioSource)
                                    _audioSource.Stop();
                              moveTimer = 0;
                              rotating = true;
                              transform.position = targetPos;

                              _anim.SetTrigger("Rotate");
                        }
                  }

                  if (slow && !destroying && !_particlesEnabled)
                        EnableParticles();
            }
            else if (rotating && !destroying)
            {
                  rotateTimer += Time.deltaTime;
                  // After rotateTime seconds the chair turn ends and Flip clears rotating, so the
                  // next moveTrigger can send the cart back.
                  if (rotateTimer >= rotateTime)
                  {
                        _anim.ResetTrigger("Rotate");
                        Flip();
                  }
            }
            else
            {
                  if (moveTrigger)
                  {
                        moveTrigger = false;
                        MoveAlongTracks();
                  }
            }

            if (_particlesEnabled)
            {
                  // Drill particles last only while both moving and slow.
                  if (!slow || !moving)
                        DisableParticles();
            }

            if (stuck && !_stuckParticlesEnabled && !destroying)
            {
                  EnableStuckParticles();
            }
            else if (!stuck && _stuckParticlesEnabled)
            {
                  DisableStuckParticles();
            }

            // Animator parameters mirror the state flags every frame; the rotation bool is hidden
            // while destroying.
            _anim.SetBool("Moving", moving);
            _anim.SetBool("Rotating", rotating && !destroying);

            if (stuck)
            {
                  if (!destroying)
                  {
                        _anim.speed = 0.5f;
                  }
                  else
                  {
                        _anim.speed = 0.3f;
                  }
            }
            else
            {
                  _anim.speed = 1;
            }
      }

      private void PrepareToMoveCurved()
      {
            // Chained curves resume at 0.36 because the previous curve was cut off at 64%
            // progress.
            if (_lastTrackWasCurved)
            {
                  moveTimer = _curveCutoff;
            }

            // Captured before advancing, this is the position of the piece before the curve, used
            // as the arc's entry end.
            Vector3 stPos = currentTrack.transform.position;

            currentTrack = currentTrack.nextTrack;
            currentTrack.GetNextTrack();
            _lastTrackWasCurved = currentTrack.IsCurved;
            startPos = transform.position;

            // A curved piece with nothing after it is treated as a straight move onto the piece
            // itself.
            if (!currentTrack.nextTrack)
            {
                  targetPos = GetTargetPosition(currentTrack);
                  _lastTrackWasCurved = false;
                  return;
            }

            Vector3 endPos = currentTrack.nextTrack.transform.position;

            // The two candidate corners of the L-shape between entry and exit; whichever is not
            // ranked farther from the curved piece by DrawingUtilities.DistanceSquared is used as
            // the corner cPos.
            Vector3 xyPos = new Vector3(stPos.x, stPos.y, endPos.z);
            Vector3 zyPos = new Vector3(endPos.x, endPos.y, stPos.z);

            targetPos = Vector3.Lerp(xyPos, zyPos, _turnRadius);

            Vector3 cPos;
            // Example: entry (0,0,0), curve piece (0,0,1), exit (1,0,1) gives xyPos (0,0,1), zyPos
            // (1,0,0); the corner is (0,0,1), the pivot (0.7,0,0.3), the arc points (0,0,0.3) and
            // (0.7,0,1), and both radii 0.7.
            if (DrawingUtilities.DistanceSquared(xyPos, currentTrack.transform.position) > DrawingUtilities.DistanceSquared(zyPos, currentTrack.transform.position))
            {
                  cPos = zyPos;
                  targetPos = Vector3.Lerp(xyPos, zyPos, _turnRadius);
            }
            else
            {
                  cPos = xyPos;
                  targetPos = Vector3.Lerp(zyPos, xyPos, _turnRadius);
            }

            _curvePoint1 = Vector3.Lerp(stPos, cPos, _turnRadius);
            _curvePoint2 = Vector3.Lerp(endPos, cPos, _turnRadius);
            _curveEnd = endPos;

            // Directions and radii from the pivot to each arc point; Update interpolates them to
            // sweep the turn.
            _startDir = (_curvePoint1 - targetPos).normalized;
            _endDir = (_curvePoint2 - targetPos).normalized;

            _startRad = Vector3.Distance(_curvePoint1, targetPos);
            _endRad = Vector3.Distance(_curvePoint2, targetPos);

      }

      //flip all the particles if needed
      private void Flip()
      {
            // Flipping also marks the rotation finished, which returns Update to its idle branch.
            backwards = !backwards;
            rotating = false;
            rotateTimer = 0;
            if (!_particleParent)
                  return;

            Vector3 pos = _particleParent.transform.localPosition;
            // Mirrors the particle emitter to the other end of the cart; y is unchanged.
            _particleParent.transform.localPosition = new Vector3(-pos.x, pos.y, -pos.z);
            var col = this.GetComponent<BoxCollider>();
            // Adding -2 times z negates the collider centre's z, mirroring it along the cart's
            // length.
            col.center = col.center + new Vector3(0, 0, col.center.z * -2);
      }

      public void MoveAlongTracks()
      {
            //start from the beginning
            currentTrack.Reset();
            // Each run restarts from the piece the cart rests on, after Reset and GetNextTrack are
            // called on it.
            currentTrack.GetNextTrack();

            moving = true;
            if (_audioSource)
                  _audioSource.Play();

            //if launcher just got activated then move to start
            if (currentTrack.nextTrack && currentTrack.trackType == TrackType.Launcher && currentTrack.nextTrack.IsCurved)
            {
                  currentTrack = currentTrack.nextTrack;
            }

            startPos = GetTargetPosition(currentTrack);
            // With no following piece the run ends immediately and the cart is snapped onto its
            // current piece.
            if (!currentTrack.nextTrack)
            {
                  moving = false;
                  if (_audioSource)
                        _audioSource.Stop();

                  transform.position = startPos;
            }
            else
            {
                  targetPos = GetTargetPosition(currentTrack.nextTrack);   //get next track here

                  //move to next track now
                  currentTrack = currentTrack.nextTrack;
                  currentTrack.GetNextTrack();
            }

            // Runs start quick (modifier +0.75) unless stuck, when the first segments are slowed
            // (-0.75); either way the effect decays in Update.
            if (!stuck)
            {
                  _moveTimeModifier = _fastMoveAmount;
            }
            else
            {
                  _moveTimeModifier = -_fastMoveAmount;
            }
      }

      public Vector3 GetTargetPosition(TrackPiece track)
      {

            // Carts target each piece's world position exactly, with no offset.
            Vector3 ret = track.transform.position;
            return ret;
      }

      public void EnableParticles()
      {
            foreach (var p in _particles)
            {
                  p.gameObject.SetActive(true);
                  p.Play();
            }
            _particlesEnabled = true;
      }

      public void DisableParticles()
      {
            foreach (var p in _particles)
            {
                  p.Stop();
                  // Clear removes live particles so none linger after deactivation; stuck
                  // particles are only stopped.
                  p.Clear();
                  p.gameObject.SetActive(false);
            }
            _particlesEnabled = false;
      }

      public void EnableStuckParticles()
      {
            foreach (var p in _stuckParticles)
            {
                  p.gameObject.SetActive(true);
                  p.Play();
            }
            _stuckParticlesEnabled = true;
      }

      public void DisableStuckParticles()
      {
            foreach (var p in _stuckParticles)
            {
                  p.Stop();
                  p.gameObject.SetActive(false);
            }
            _stuckParticlesEnabled = false;
      }

      public void Break()
      {

      }

      public void OnEnable()
      {
            // Keeps the backwards idle pose when the object is re-enabled, matching the flip
            // applied in Start.
            if (flipOnStart)
            {
                  _anim.Play("Drill_Cart_Inactive_Backwards");
            }
      }
}
