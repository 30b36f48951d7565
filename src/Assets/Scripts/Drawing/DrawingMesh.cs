/*
 * Holds a drawing's mesh and animates its vertices: per-frame distortion, evil jitter, and timed
 * death effects. SetMesh must run first, since it copies the mesh vertices into originalVertices,
 * sizes the newVertices buffer and sets complete, which Update checks before doing anything.
 * SetDeath or Die starts a death by storing timing, color and a per-frame deathAction. Update then
 * counts down a delay and the death time, runs the action each frame, and finally marks the mesh
 * dead or restarts the loop. Death actions write their result back into originalVertices, so the
 * distortion pass in Update builds on the deformed shape rather than undoing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

    public class DrawingMesh
    {


        // Protected Variables ================================================
        protected Drawing _parentDrawing;
        protected Transform _parentTransform;
        /// <summary>
        /// Scratch buffer sized once in SetMesh and reused by Update, ForceDistort and
        /// SuckTowardsPoint; it must match originalVertices in length.
        /// </summary>
        protected Vector3[] newVertices;
        protected LineMeshType _meshType;
        protected Color _originalColor;			// Keeping track of what color this drawingmesh has.

        // Public Variables ===================================================
        public Mesh mesh;
        public Material material;
        public List<Vector3> abstractPoints = new List<Vector3>();      // 2D Abstracted points used to calculate the rect.
        public Vector3[] originalVertices;
        /// <summary>
        /// Holds the array reference taken when Die starts. Death actions replace originalVertices
        /// with a new array rather than editing it, so this keeps the undeformed shape for Jaggify
        /// and for the loopDeath reset.
        /// </summary>
        public Vector3[] preDeathVertices;				// Used so we don't continually modify an already-dying drawing.

        public Color originalColor { get { return _originalColor; } }
        public bool dead = false;						// Keeping track of final destruction state.
        public bool dying = false;						// Keeping track of action state.
        /// <summary>
        /// Set by Die to one of the deformation methods and called once per frame while the death
        /// counter runs.
        /// </summary>
        public Action deathAction = null;
        private float _deathDelay = 0;					// Used to smoothly move from trauma stage to death stage.
        /// <summary>
        /// Scale for random jitter. SuckTowardsPoint uses mod - 1 as its jitter range, so 1 means
        /// none. Jaggify uses the whole value as its maximum jitter.
        /// </summary>
        private float _deathMod;
        /// <summary>
        /// World-space target for SuckTowardsPoint; it stays null unless Die receives a point.
        /// </summary>
        private Vector3? _deathPoint = null;

        /// <summary> Left,Top -> Right,Bottom </summary>
        public Rect meshBounds2d;
        /// <summary> Left,Bottom -> Right,Top </summary>
        public Rect abstractBounds2d;

        // Protected Variables ================================================
        protected float _deathCounter;			// Used for deciding on stages of death.
        protected float _deathTime;				// What's the lifetime of death?
        protected Color _deathColor;			// What color does it turn to when it dies?
        protected bool useDeathColor = false;

        public Distortion distortion;
        public bool evil = false;
        /// <summary>
        /// Counts vertices across frames so that only every fourth vertex gets the evil offset.
        /// </summary>
        public int evilCounter = 0;
        /// <summary>
        /// When true, a finished death restores the pre-death shape and starts over instead of
        /// setting dead.
        /// </summary>
        public bool loopDeath = false;
        public bool complete = false;


        /// <summary>
        /// Runs the death stages in order: delay, then countdown with color and deathAction, then
        /// loop or dead. After that comes the distortion pass. Unscaled delta time keeps the deaths
        /// running while Time.timeScale is zero.
        /// </summary>
        public void Update()
        {
            // Stays false until SetMesh has filled originalVertices and newVertices, which both
            // branches below read.
            if (!complete)
            {
                return;
            }


            if ( dying )
            {	
                // Let there be a delay between trauma and death.
                if ( _deathDelay > 0 )
                {
                    _deathDelay -= Time.unscaledDeltaTime;
                }

                // Movement towards death.
                else if ( _deathCounter > 0 )
                {
                    _deathCounter -= Time.unscaledDeltaTime;
                    // Color the death material.
                    if (useDeathColor)
                    {
                        // The lerp factor falls from 1 to 0 as the counter runs down. With
                        // _deathTime 1 and a counter of 0.25, the color is 75% of the way to the
                        // death color.
                        material.color = Color.Lerp(_deathColor, _originalColor , _deathCounter/_deathTime);
                    }
                    if ( deathAction != null )
                    {
                        deathAction();
                    }


                }

                else if ( loopDeath )
                {
                    // Loop the death because we don't want it to die. 
                    material.color = _originalColor;
                    // Restores the shape kept by Die so that each loop starts from the same
                    // vertices, and resets the counter. A 2-second delay then comes before the
                    // next pass.
                    originalVertices = preDeathVertices;
                    mesh.vertices = originalVertices;

                    _deathCounter = _deathTime;

                    _deathDelay = 2f;
                }

                else
                {
                    dying = false;
                    dead = true;
                }
              
            }


            // Only rebuilds vertices when the distortion asks for it or the mesh is evil, so an
            // evil mesh with no distortion set gets no jitter.
            if (distortion)
            {
                if (distortion.needDistort || evil)
                {
                    for (int i = 0; i < originalVertices.Length; ++i)
                    {
                        Vector3 vert = originalVertices[i];
                        distortion.Distort(ref vert);

                        if (evil)
                        {
                            // The counter goes 0,1,2,3 and only the call that finds 3 jitters and
                            // resets it. One vertex in four moves by up to 0.15 in x and y, and
                            // the counter carries over between frames.
                            if (evilCounter > 2)
                            {
                                evilCounter = 0;
                                vert.x += UnityEngine.Random.Range(-.15f, 0.15f);
                                vert.y += UnityEngine.Random.Range(-.15f, 0.15f);
                            }
                            else
                            {
                                evilCounter++;
                            }
                        }

                        // Starts from originalVertices each frame, so the distortion and jitter
                        // never build up. Death deformations survive because the death actions
                        // write into originalVertices.
                        newVertices[i] = vert;
                    }

                    mesh.vertices = newVertices;
                    // Clearing the flag means a later frame redoes this work only if the
                    // distortion asks again or the mesh is evil.
                    distortion.needDistort = false;

                }
            }

        }

        public DrawingMesh()
        {
            
        }
        /// <summary>
        /// The transform is optional. When it is given, its Drawing component supplies the center
        /// and size used by Spin, Melt, Implode and SuckTowardsPoint. Without it they fall back to
        /// the mesh bounds, the origin or fixed values.
        /// </summary>
        public void SetMesh(Mesh newMesh, Transform transform = null)
        {
            _parentTransform = transform;
            // Stays null when no transform is passed or the transform has no Drawing.
            _parentDrawing = _parentTransform ? _parentTransform.GetComponent<Drawing>() : null;

            mesh = newMesh;

            int len = mesh.vertices.Length;
            originalVertices = new Vector3[len];
            newVertices = new Vector3[len];  // preallocating this way we don't have to allocate every frame.

            // Fills two separate arrays so that later writes into newVertices never touch the
            // stored shape.
            for ( int i = 0; i < len; i++ )
            {
                originalVertices[i] = mesh.vertices[i];
                newVertices[i] = mesh.vertices[i];
            }

            mesh.RecalculateBounds();
            // Enables Update; before this its vertex arrays would be null.
            complete = true;
        }

        /// <summary>
        /// Needs at least one abstract point, because the first one seeds the min and max before
        /// the loop.
        /// </summary>
        protected void RecalculateBounds2d()
        {
            float minX = abstractPoints[0].x;
            float maxX = abstractPoints[0].x;
            float minY = abstractPoints[0].y;
            float maxY = abstractPoints[0].y;

            for (var i = 0; i < abstractPoints.Count; i++)
            {
                var point = abstractPoints[i];

                if (point.x < minX)
                    minX = point.x;
                if (point.x > maxX)
                    maxX = point.x;
                if (point.y < minY)
                    minY = point.y;
                if (point.y > maxY)
                    maxY = point.y;
            }

            // Setting min and max separately gives a rect whose lower-left corner is the smallest
            // point. Points (1,2) and (4,-1) give x 1 to 4 and y -1 to 2.
            abstractBounds2d = new Rect()
            {
                xMin = minX,
                xMax = maxX,
                yMin = minY,
                yMax = maxY
            };

            // Reads the mesh bounds, so callers must recalculate those first, as TransposeMesh
            // does.
            meshBounds2d = Rect.MinMaxRect(mesh.bounds.min.x,mesh.bounds.min.y,mesh.bounds.max.x,mesh.bounds.max.y);

        }

        /// <summary>
        /// Shifts the stored shape and the abstract points by the same offset. Amount (1,0,0) moves
        /// point (2,3,0) to (3,3,0). Both rects are then rebuilt, and the shifted shape becomes
        /// originalVertices.
        /// </summary>
        public void TransposeMesh(Vector3 amount)
        {
            if( originalVertices == null || !mesh ) return;

            var len = originalVertices.Length;
            // A new array, so the shift never writes into a buffer shared with preDeathVertices.
            var transposedVertices = new Vector3[originalVertices.Length];

            for ( var i = 0; i < len; i++ )
            {
                var lineVert = originalVertices[i];                        // Get the line's vertex

                lineVert += amount ;
                transposedVertices[i] = lineVert;                            // Add it to the list of modified vertices
            }

            for (var i = 0; i < abstractPoints.Count; i++)
            {
                var point = abstractPoints[i];
                point += amount;
                abstractPoints[i] = point;
            }

            mesh.vertices = transposedVertices;                            // Put the transposed vertices into the mesh

            mesh.RecalculateBounds();
            RecalculateBounds2d();
            // Reading mesh.vertices returns a fresh copy, so later distortion starts from the
            // shifted shape.
            originalVertices = mesh.vertices;
        }

        /// <summary>
        /// Applies the distortion once, whatever needDistort says, and leaves the flag as it was;
        /// it adds no evil jitter.
        /// </summary>
        public void ForceDistort()
        {
            if (distortion && originalVertices != null && mesh)
            {
                for ( int i = 0; i < originalVertices.Length; ++i )
                {
                    Vector3 vert = originalVertices[i];
                    distortion.Distort(ref vert);
                    newVertices[i] = vert;
                }
                mesh.vertices = newVertices;
            }
        }

        /// <summary>
        /// If we get HURT we wanna do a thing. But we wanna do same thing.
        /// </summary>
        public float SetDeath(DamageSource damageSource)
        {
            // Maps each damage source to a death style, color, time and jitter mod. Only
            // GiantSnake uses a mod other than 1: 1.03, which SuckTowardsPoint turns into ±0.03
            // jitter.
            switch (damageSource)
            {
                case DamageSource.Evil:
                    MakeEvil();
                    // The evil case passes the current _deathTime instead of setting one, and also
                    // tints and flags the mesh through MakeEvil.
                    Die(LineDeaths.None, EpicColors.Purple, _deathTime, 1f);

                    break;
                case DamageSource.Ink:
                    _deathTime = 1f;
                    Die(LineDeaths.Melt, EpicColors.Purple, _deathTime, 1f);
                    break;
                case DamageSource.Generic:
                    _deathTime = 1f;
                    Die(LineDeaths.Jaggy, EpicColors.DamageRed, _deathTime, 1f);
                    break;

                case DamageSource.Drill:
                    _deathTime = 1f;
                    Die(LineDeaths.Spin, EpicColors.DamageRed, _deathTime, 1f);
                    break;

                case DamageSource.GiantSnake:
                    _deathTime = 1.5f;
                    Die(LineDeaths.SuckTowardsPoint, EpicColors.DarkRed, _deathTime, 1.03f);
                    break;

                default:
                    _deathTime = 1f;
                    Die(LineDeaths.None, EpicColors.DamageRed, _deathTime, 1f);
                    break;
            }
            
            // Die has just stored this value, so it is the length of the countdown in seconds.
            return _deathTime;
        }

        /// <summary>
        /// Stores the color, point and mod, then sets both the counter and the total to deathTime.
        /// The counter counts down from the total, so the color lerp and the Jaggify ratio both
        /// start at their beginning.
        /// </summary>
        public void Die(LineDeaths deathType, Color? deathColor = null, float deathTime = 2, float mod = 1, Vector3? deathPoint = null)
        {
            _deathMod = mod;

            // Keep track of our death color for posterity/usage in Update.
            if(deathColor != null)
            {
                useDeathColor = true;
                _deathColor = (Color)deathColor;
            }

            // A null point leaves any earlier one in place.
            if (deathPoint != null)
            {
                _deathPoint = deathPoint;
            }


            // Start the lifetime crisis of the drawing.
            dying = true;

            _deathCounter = _deathTime = deathTime;

            // Copies the reference, not the vertices; the death methods keep it valid by assigning
            // new arrays to originalVertices.
            preDeathVertices = originalVertices; //prepare to reset it as needed

            switch (deathType)
			{
                case LineDeaths.Implode:
                    deathAction = Implode;
                    break;
                case LineDeaths.Jaggy:
                    deathAction = Jaggify;
                    break;
                case LineDeaths.Spin:
                    deathAction = Spin;
                    break;
                case LineDeaths.Melt:
                    deathAction = Melt;
                    break;
                case LineDeaths.SuckTowardsPoint:
                    deathAction = SuckTowardsPoint;
                    break;
                case LineDeaths.None:
                    deathAction = null;
                    break;
            }
        }

		// Makes them all head to the center of the drawing.
        protected void SuckTowardsPoint()
		{
			// Moves each vertex toward a target by a step that grows with distance and shrinks
			// with the death time. Speed is the distance from target to parent position, clamped
			// to 10 to 100. With speed 10, _deathTime 1.5 and a 0.016 s frame, a vertex moves
			// about 0.107 units.
			if( originalVertices == null || !mesh ) { return; }
			
			Vector3 target = Vector3.zero;
            float speed = 10f;

            // New way to get the death step: find a point to run towards.
            if (_parentTransform)
            {
                if (_deathPoint != null) // If we have custom data on where to die to, pick that position.
                {
                    // The stored point is in world space, so it is converted into the parent's
                    // local space where the vertices live.
                    target = _parentTransform.InverseTransformPoint((Vector3)_deathPoint);
                }
                else if (_parentDrawing) // Else if there's a parent drawing, pick the center of it and go there.
                {
                    target = _parentDrawing.center;
                }
                else // Otherwise entropy sets in and you will turn to the position of the parent.
                {
                    target = _parentTransform.position;
                }

                // Without a parent transform, the target stays at the origin and the speed stays
                // at 10.
                speed = Mathf.Clamp(Vector3.Distance(target, _parentTransform.position), 10f, 100f);
            }
			
			// Step 2: Offset each vertex.
			Vector3 current;
			for( int i = 0; i < originalVertices.Length; i++ )
			{
                current = originalVertices[i];

                current = Vector3.MoveTowards(current, target, speed / _deathTime * Time.unscaledDeltaTime);

                if (_deathMod != 1)
                {
                    // A mod of 1.03 gives range 0.03, so each listed axis gets up to ±0.03 of
                    // noise every frame.
                    float range = _deathMod - 1;
                    switch (_meshType)
                    {
                        case LineMeshType.XY:
                            current.x += UnityEngine.Random.Range(-range, range);
                            current.y += UnityEngine.Random.Range(-range, range);
                            break;

                        case LineMeshType.XZ:
                            current.x += UnityEngine.Random.Range(-range, range);
                            current.z += UnityEngine.Random.Range(-range, range);
                            break;

                        case LineMeshType.XYZ:
                            current.x += UnityEngine.Random.Range(-range, range);
                            current.y += UnityEngine.Random.Range(-range, range);
                            current.z += UnityEngine.Random.Range(-range, range);
                            break;
                    }
                }

				newVertices[i] = current ; // Add to the list of vertices
			}
			
			// Step 5: deform the mesh with the vertices
			mesh.vertices = newVertices;
			mesh.RecalculateBounds();
            originalVertices = mesh.vertices;
        }

        /// <summary>
        /// Swirls vertices around a center. The turn is largest near the center and fades to zero
        /// at a distance equal to the drawing's height (XY) or depth. The size is squared so that
        /// squared distances can be compared without a square root.
        /// </summary>
        protected void Spin()
        {
            if (originalVertices == null || !mesh) { return; }

            // Step 1: bounding box
            float bounds;
            Vector3 center = _parentTransform ? _parentTransform.position : Vector3.zero;
            if (_parentDrawing)
            {
                center = _parentDrawing.center;
                if (_meshType == LineMeshType.XY)
                    bounds = _parentDrawing.height;
                else
                    bounds = _parentDrawing.depth;
            }
            else
            {
                if (_meshType == LineMeshType.XY)
                    bounds = mesh.bounds.size.y;
                else
                    bounds = mesh.bounds.size.z;

            }
            bounds *= bounds;


            // Step 2: Offset each vertex.
            Vector3 current;
            float degree;
            // A shorter death spins faster; a death time of 1 gives mod 5.
            float mod = 5 / _deathTime;

            Vector3[] newVerts = new Vector3[originalVertices.Length];
            for (int i = 0; i < originalVertices.Length; i++)
            {
                current = originalVertices[i];

                // With mod 5 and a vertex at half the size away, the ratio is 0.25, so degree is
                // 3.75, a 18.75-degree turn this frame. Vertices beyond the size get a negative
                // degree and turn the other way.
                degree = (1 - (DrawingUtilities.DistanceSquared(current, center) / bounds)) * mod;

                if (_meshType == LineMeshType.XY)
                    current = DrawingUtilities.RotateAround(current, center, Quaternion.Euler(new Vector3(0, 0, degree * 5)));
                else
                    current = DrawingUtilities.RotateAround(current, center, Quaternion.Euler(new Vector3(0, degree * 5, 0)));

                // Points from the center to the vertex. A positive degree pushes the vertex
                // outward by degree/100; a negative one pulls it in.
                Vector3 pushVector = -(center - current).normalized;


                current += pushVector * (degree * .01f);

                newVerts[i] = current;
            }


            // Step 5: deform the mesh with the vertices
            mesh.vertices = newVerts;
            mesh.RecalculateBounds();
            originalVertices = mesh.vertices;

        }

		/// <summary>
		/// Each call moves about half the vertices, chosen at random, by up to 0.5 units. The
		/// center is the Drawing's center when one exists, otherwise the parent position or the
		/// origin.
		/// </summary>
		protected void Implode()
		{
			if( originalVertices == null || !mesh ) { return; }
			
			// Step 1: Find the center.
			Vector3 center = _parentTransform ? _parentTransform.position : Vector3.zero;

            if (_parentDrawing)
                center = _parentDrawing.center;

			// Step 2: Move outwards
			//  Find out the outward direction by subtracting it.
			Vector3 current;
			Vector3 outwards;
            Vector3[] newVerts = new Vector3[originalVertices.Length];
			for( int i = 0; i < originalVertices.Length; i++ )
			{
				current = originalVertices[i];
                if (UnityEngine.Random.Range(0f, 1f) > .5f)
                {
                    float dist = UnityEngine.Random.Range(0f, .5f);
                    // center - current points from the vertex to the center, so the step here
                    // moves the vertex inward.
                    outwards = (center - current).normalized;
                    current += outwards * dist;
                }
				
				newVerts[i] = current;
			}
			
			// Step 5: deform the mesh with the vertices
			mesh.vertices = newVerts;
			mesh.RecalculateBounds();
            originalVertices = mesh.vertices;
        }
		
		/// <summary>
		/// Rebuilds the jitter from the pre-death shape every frame so that it does not build up.
		/// The range grows in a straight line from 0 to _deathMod. With _deathTime 1 and a counter
		/// of 0.4, the range is 0.6.
		/// </summary>
		protected void Jaggify()
		{
            originalVertices = preDeathVertices;
            MakeJaggy( (( _deathTime - _deathCounter ) / _deathTime ) * _deathMod );
		}

        /// <summary>
        /// Each call drops about half the vertices by a random amount up to mod, along Y for XY
        /// meshes and along Z otherwise. The drop is clamped to the drawing's bottom when a Drawing
        /// exists.
        /// </summary>
        protected void Melt()
        {
            if (originalVertices == null || !mesh) { return; }

            float mod;
            if (_parentDrawing)
            {
                // Height 6 and death time 1 give 6 / 1 / 30 = 0.2 units of drop per frame at most.
                mod = _parentDrawing.height / _deathTime * (1f / 30f);
            }
            else
            {
                mod = 0.5f;
            }

            Vector3[] newVerts = new Vector3[originalVertices.Length];

            for (int i = 0; i < originalVertices.Length; i++)
            {
                Vector3 vert = originalVertices[i];
                if (UnityEngine.Random.Range(0f, 1f) > .5f)
                {
                    // XZ/XY have the same logic, except in one we move along Z and in one we move along Y.
                    switch (_meshType)
                    {
                        case LineMeshType.XY:
                            // -height/2 is used as the bottom, so vertices stop there instead of
                            // falling below it.
                            vert.y += UnityEngine.Random.Range(-mod, 0);

                            //constrain it to the parent drawing height.
                            if (_parentDrawing && vert.y < _parentDrawing.height/-2)
                                vert.y = _parentDrawing.height/-2;
                            break;

                        case LineMeshType.XZ:
                        case LineMeshType.XYZ:
                            vert.z += UnityEngine.Random.Range(-mod, 0);
                            if (_parentDrawing && vert.z < _parentDrawing.zMin)
                                vert.z = _parentDrawing.zMin;
                            break;
                    }
                }

                newVerts[i] = vert;
            }

            // Step 5: deform the mesh with the vertices
            mesh.vertices = newVerts;
            mesh.RecalculateBounds();
            originalVertices = mesh.vertices;
        }

        /// <summary>
        /// Adds random noise of up to ±range on the axes chosen by _meshType, then stores the
        /// result as the new originalVertices.
        /// </summary>
        public void MakeJaggy( float range )
		{
			if( originalVertices == null || !mesh ) { return; }
			Vector3[] jaggies = new Vector3[ originalVertices.Length ];
            // Resetting the seed gives the same random sequence on every call. The pattern
            // therefore keeps its shape and only scales with range, so it grows smoothly instead
            // of flickering.
            UnityEngine.Random.seed = 0;
			
			for( int i = 0; i < originalVertices.Length; i++ )
			{
				Vector3 vert = originalVertices[i];
                switch (_meshType)
                {
                    case LineMeshType.XY:
                        vert.x += UnityEngine.Random.Range(-range, range);
                        vert.y += UnityEngine.Random.Range(-range, range);
                        break;

                    case LineMeshType.XZ:
                        vert.x += UnityEngine.Random.Range(-range, range);
                        vert.z += UnityEngine.Random.Range(-range, range);
                        break;

                    case LineMeshType.XYZ:
                        vert.x += UnityEngine.Random.Range(-range, range);
                        vert.y += UnityEngine.Random.Range(-range, range);
                        vert.z += UnityEngine.Random.Range(-range, range);
                        break;
                }
				jaggies[i] = vert;
			}
			
			mesh.vertices = jaggies;
			mesh.RecalculateBounds();
            originalVertices = mesh.vertices;

		}

        /// <summary>
        /// Moves the current color halfway toward purple. The evil flag only causes jitter in
        /// Update when a distortion is set.
        /// </summary>
        public virtual void MakeEvil()
        {
            material.color = Color.Lerp(material.color, EpicColors.Purple, .5f);
            evil = true;
        }
    }
