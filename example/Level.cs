// Level1: the run. Track blocks (I, L, T) with their lane splines and element placers, obstacles,
// bonuses, particles and people in the pool; the player prefab, the camera, the tutorial track, sounds, decor.
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using AC = AdditionnalCollection;

namespace Example
{
	public static partial class Scenes
	{
		// Block size and lane spacing (blocks are S x S squares, the track is three lanes W apart).
		public const float S = 40f, W = 2.5f;
		/// <summary>
		/// The tutorial track is built 500 m to the side of the game track, whose first block is
		/// centred on the origin.
		/// </summary>
		static readonly Vector3 vTutorialOrigin = new Vector3(-500f, 0f, 0f);

		#region Track geometry

		// Block-local control points of a lane at x (left < 0), entering at z = -S/2 and going straight
		// (turn 0) or turning right (1) or left (-1) on a quarter circle around a block corner.
		static Vector3[] Lane(int turn, float x)
		{
			Vector3 p0 = new Vector3(x, 0f, -S / 2f);
			if (turn == 0)
			{
				return new[] { p0, new Vector3(x, 0f, S / 2f) };
			}
			float r = S / 2f - turn * x;
			float k = 0.5523f * r;
			Vector3 p3 = new Vector3(turn * S / 2f, 0f, -turn * x);
			return new[] { p0, p0 + new Vector3(0f, 0f, k), p3 - new Vector3(turn * k, 0f, 0f), p3 };
		}

		// Lane of column c (0 left, 1 middle, 2 right) of a block; a flipped block (turned by its flip
		// angle) runs the opposite lane backwards.
		static Vector3[] LaneOf(AC.eBlockType type, int c, bool flipped)
		{
			if (flipped)
			{
				Vector3[] p = LaneOf(type, 2 - c, false);
				System.Array.Reverse(p);
				return p;
			}
			int turn = type == AC.eBlockType.I ? 0 : type == AC.eBlockType.L ? 1 : (c == 0 ? -1 : 1);
			return Lane(turn, (c - 1) * W);
		}

		/// <summary>
		/// The position is taken at the given fraction of the spline's length. The rotation looks
		/// from there toward the point 0.5 further along.
		/// </summary>
		static void PointOn(Vector3[] pts, float fraction, out Vector3 pos, out Quaternion rot)
		{
			BaseSpline bs = new BaseSpline(pts);
			BaseSpline.SplineIterator it = bs.GetIterator();
			it.SetOffset(fraction * bs.Length);
			pos = it.GetPosition();
			it.SetOffset(fraction * bs.Length + 0.5f);
			rot = Quaternion.LookRotation(it.GetPosition() - pos);
		}

		/// <summary>
		/// Each lane spline is its own child, carrying the control points and the lane side it
		/// stands for.
		/// </summary>
		static BezierSplineComponent Spline(GameObject block, string name, Vector3[] pts, AC.eSide side)
		{
			GameObject go = Ui.Child(block, name);
			BezierSplineComponent b = go.AddComponent<BezierSplineComponent>();
			b.points = pts;
			go.AddComponent<TWEAK_SplineType>().SplineSide = side;
			return b;
		}

		/// <summary>
		/// Every box made here is a trigger, so it reports overlaps without blocking movement.
		/// </summary>
		static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
		{
			BoxCollider bc = go.AddComponent<BoxCollider>();
			bc.center = center;
			bc.size = size;
			bc.isTrigger = true;
			return bc;
		}

		static GameObject Thing(GameObject parent, string name, Vector3 pos)
		{
			GameObject go = Ui.Child(parent, name);
			go.transform.localPosition = pos;
			go.AddComponent<MeshRenderer>();
			return go;
		}

		/// <summary>
		/// Each clip is written "name:length" or "name:length:loop". Any third part gives Loop,
		/// otherwise Once, so "swing:0.6" is a 0.6 s clip played once. The first clip listed
		/// becomes the default clip.
		/// </summary>
		static Animation Anim(GameObject go, params string[] clips)
		{
			Animation a = go.AddComponent<Animation>();
			foreach (string s in clips)
			{
				string[] nl = s.Split(':');
				AnimationClip c = new AnimationClip(nl[0], float.Parse(nl[1], System.Globalization.CultureInfo.InvariantCulture), nl.Length > 2 ? WrapMode.Loop : WrapMode.Once);
				a.AddClip(c, c.name);
				if (a.clip == null)
				{
					a.clip = c;
				}
			}
			return a;
		}

		static readonly float[] tfRowsI = { 0.2f, 0.4f, 0.6f, 0.8f }, tfRowsL = { 0.25f, 0.5f, 0.75f }, tfRowsT = { 0.15f, 0.3f };

		static float[] Rows(AC.eBlockType type)
		{
			return type == AC.eBlockType.I ? tfRowsI : type == AC.eBlockType.L ? tfRowsL : tfRowsT;
		}

		#endregion

		#region Pool prefabs

		// A track block: collider (what the spline follower meets), six lane splines, holes, people, decor.
		static AI_Block Block(string name, AC.eBlockType type, bool start)
		{
			GameObject go = new GameObject(name);
			AI_Block b = TrackBlock(go, type, start || type == AC.eBlockType.T);
			string sPlacer = start ? null : "Placer_" + type;
			b.tsLanrorexElementsName = start ? new string[0] : new[] { sPlacer };
			b.tsLanrorexElementsNameFlipped = start ? new string[0] : new[] { type == AC.eBlockType.T ? sPlacer : sPlacer + "_Flipped" };
			if (type == AC.eBlockType.I && !start)
			{
				TWEAK_BlockTrouPosition holes = go.AddComponent<TWEAK_BlockTrouPosition>();
				holes.tgoBlockHole = new GameObject[tfRowsI.Length];
				for (int r = 0; r < tfRowsI.Length; r++)
				{
					holes.tgoBlockHole[r] = Thing(go, "HoleFiller" + r, new Vector3(0f, 0f, -S / 2f + tfRowsI[r] * S));
				}
				b.scrptHolePosition = holes;
				TWEAK_PNJ_Placer pnj = Ui.Child(go, "People").AddComponent<TWEAK_PNJ_Placer>();
				pnj.enabled = false;
				pnj.ttrsfPnjPos = new Transform[6];
				for (int i = 0; i < 6; i++)
				{
					// Even spots stand on the left and odd spots on the right, 6.75 m from the
					// centre line, in pairs at z = -12, 0 and 12. Spot 3, for example, is at
					// (6.75, 0, 0). Each spot faces the track.
					float x = (i % 2 == 0 ? -1 : 1) * (1.5f * W + 3f);
					GameObject p = Ui.Child(pnj.gameObject, "Spot" + i);
					p.transform.localPosition = new Vector3(x, 0f, -12f + 12f * (i / 2));
					p.transform.localRotation = Quaternion.LookRotation(new Vector3(-x, 0f, 0f));
					pnj.ttrsfPnjPos[i] = p.transform;
				}
				pnj.tCreatedPnj = new AI_Pnj[0];
				b.scrptPnjPlacer = pnj;
				TWEAK_DestroyByQuality tree = Thing(go, "TreeHQ", new Vector3(-(1.5f * W + 6f), 0f, 0f)).AddComponent<TWEAK_DestroyByQuality>();
				// The tree's quality range fields are set to 3 and 4.
				tree.iMinQuality = 3;
				tree.iMaxQuality = 4;
			}
			if (type == AC.eBlockType.L)
			{
				// Placed near the (-20, 20) corner of the block, at a height of 3 m, turning 90
				// degrees a second about its own z axis.
				TWEAK_Rotator rot = Thing(go, "Windmill", new Vector3(-S / 2f + 4f, 3f, S / 2f - 4f)).AddComponent<TWEAK_Rotator>();
				rot.vRotateSpeed = new Vector3(0f, 0f, 90f);
				rot.curSpace = Space.Self;
				rot.fDetectionDistance = 3600f;
				rot.fTimeDetection = 0.5f;
				rot.bRandomRotate = true;
			}
			if (type == AC.eBlockType.T)
			{
				GameObject zone = Ui.Child(go, "ParkZone");
				zone.layer = LayerAmbiance;
				// A trigger box 40 m wide and 2 m deep across the T block's centre, on the
				// ambiance layer.
				Box(zone, Vector3.zero, new Vector3(S, 4f, 2f));
				zone.AddComponent<TWEAK_AmbianceSwitcher>().sAmbianceName = "ambiance_park";
			}
			Prefab(go);
			return b;
		}

		// The part of a block the runner goes on: the collider the spline follower meets and the lane splines.
		static AI_Block TrackBlock(GameObject go, AC.eBlockType type, bool cantFlip)
		{
			go.layer = LayerBlock;
			Box(go, new Vector3(0f, 2f, 0f), type == AC.eBlockType.I ? new Vector3(3f * W + 4f, 4f, S + 1f) : new Vector3(S + 1f, 4f, S + 1f));
			AI_Block b = go.AddComponent<AI_Block>();
			b.blockType = type;
			b.tiAvailablePath = new[] { 1, 1, 1 };
			b.iPercentApparationRate = 100;
			b.iNbOccurence = 1;
			b.bCantBeFliped = cantFlip;
			b.tsLanrorexElementsName = b.tsLanrorexElementsNameFlipped = new string[0];
			// L blocks flip by 90 degrees and the others by 180.
			b.fFlipAngle = type == AC.eBlockType.L ? 90f : 180f;
			AC.eSide[] sides = { AC.eSide.Left, AC.eSide.Middle, AC.eSide.Right };
			BezierSplineComponent[] n = new BezierSplineComponent[3], f = new BezierSplineComponent[3];
			for (int c = 0; c < 3; c++)
			{
				n[c] = Spline(go, "Lane" + sides[c], LaneOf(type, c, false), sides[c]);
				f[c] = Spline(go, "LaneFlipped" + sides[c], LaneOf(type, c, type != AC.eBlockType.T), sides[c]);
			}
			b.tSplineLeft = n[0]; b.tSplineMiddle = n[1]; b.tSplineRight = n[2];
			b.tSplineFlippedLeft = f[0]; b.tSplineFlippedMiddle = f[1]; b.tSplineFlippedRight = f[2];
			Thing(go, "Ground", Vector3.zero);
			return b;
		}

		// The obstacle and bonus spots of a block: rows across the three lanes at given fractions of the lanes.
		static TWEAK_ElementPlacer Placer(AC.eBlockType type, bool flipped)
		{
			GameObject go = new GameObject("Placer_" + type + (flipped ? "_Flipped" : ""));
			TWEAK_ElementPlacer p = go.AddComponent<TWEAK_ElementPlacer>();
			p.sBonusName = "Bonus_Coin";
			p.sNonosName = "Bonus_Nonos";
			float[] rows = Rows(type);
			p.tfPointAvancementOnSpline = rows;
			p.vBonusOffSet = new Vector3(0f, 1f, 0f);
			p.tElementsPos = new AC.Element2DArray[rows.Length];
			for (int r = 0; r < rows.Length; r++)
			{
				AC.Element2DArray row = new AC.Element2DArray();
				row.element = new Transform[3];
				for (int c = 0; c < 3; c++)
				{
					Vector3 pos;
					Quaternion rot;
					PointOn(LaneOf(type, c, flipped), rows[r], out pos, out rot);
					Transform t = Ui.Child(go, "Spot" + r + c).transform;
					t.localPosition = pos;
					t.localRotation = rot;
					row.element[c] = t;
				}
				p.tElementsPos[r] = row;
			}
			Prefab(go);
			return p;
		}

		/// <summary>
		/// All arrays are indexed per particle. The caller gives names, anchors and floor flags;
		/// the other per-particle arrays are left at false or zero.
		/// </summary>
		static TWEAK_ParticlePlayer Particles(GameObject go, string[] names, Transform[] at, bool[] onFloor)
		{
			TWEAK_ParticlePlayer pp = go.AddComponent<TWEAK_ParticlePlayer>();
			int n = names.Length;
			pp.tsParticleNames = names;
			pp.ttrsfParticlePos = at;
			pp.tbOnlyOnFloor = onFloor;
			pp.tbNeedToBeParent = new bool[n];
			pp.tvOffSet = new Vector3[n];
			pp.tbMatchRotation = new bool[n];
			pp.tbNeedToBeParentToPlayer = new bool[n];
			return pp;
		}

		/// <summary>
		/// A trigger sphere of radius 0.6 on the bonus layer. Both bonus kinds use the coin
		/// particle, and a spinning mesh child.
		/// </summary>
		static AI_Bonus Bonus(string name, AC.eBonusType type)
		{
			GameObject go = new GameObject(name);
			go.layer = LayerBonus;
			go.AddComponent<SphereCollider>().radius = 0.6f;
			go.GetComponent<SphereCollider>().isTrigger = true;
			AI_Bonus b = go.AddComponent<AI_Bonus>();
			b.bonusType = type;
			b.iBonusValue = 1;
			b.scrptParticlePlayer = Particles(go, new[] { "Particle_Coin" }, new[] { go.transform }, new bool[1]);
			TWEAK_Rotator spin = Thing(go, "Mesh", Vector3.zero).AddComponent<TWEAK_Rotator>();
			spin.vRotateSpeed = new Vector3(0f, 180f, 0f);
			spin.curSpace = Space.World;
			spin.fDetectionDistance = 2500f;
			spin.fTimeDetection = 0.5f;
			Prefab(go);
			return b;
		}

		static AI_Particle Particle(string name, float life, string sound)
		{
			GameObject go = new GameObject(name);
			AI_Particle p = go.AddComponent<AI_Particle>();
			p.parSystem = go.AddComponent<ParticleSystem>();
			p.fLifeTime = life;
			p.sParticleSoundName = sound;
			p.fSoundVolume = 0.5f;
			Prefab(go);
			return p;
		}

		/// <summary>
		/// Prefab is not called here; Obstacles calls it on each obstacle after finishing that
		/// obstacle's extra parts.
		/// </summary>
		static AI_Malus Malus(string name, AC.eMalusType type, int size, int height, int yPos, Vector3 center, Vector3 boxSize, bool keepActive)
		{
			GameObject go = new GameObject(name);
			go.layer = LayerMalus;
			Box(go, center, boxSize);
			AI_Malus m = go.AddComponent<AI_Malus>();
			m.malusType = type;
			m.iCellSize = size;
			m.iCellHeight = height;
			m.iCellYPos = yPos;
			m.bDontDeactivateByPoolManager = keepActive;
			m.tObjectToDeactivate = new GameObject[0];
			Thing(go, "Mesh", Vector3.zero);
			return m;
		}

		/// <summary>
		/// The list order is wall, hole, bar, walker. Level1 relies on it when it takes the bar's
		/// animation trigger at index 2.
		/// </summary>
		static List<AI_Malus> Obstacles()
		{
			List<AI_Malus> l = new List<AI_Malus>();
			// A wall on one lane: change lanes.
			l.Add(Malus("Malus_Stop", AC.eMalusType.Stop, 1, 2, 0, new Vector3(0f, 2f, 0f), new Vector3(1.6f, 4f, 1f), false));
			Prefab(l[0].gameObject);
			// A hole across the track (placed on the block's hole): jump.
			AI_Malus hole = Malus("Malus_Hole", AC.eMalusType.Hole, 3, 0, 0, new Vector3(0f, -0.25f, 0f), new Vector3(3f * W + 2f, 1.5f, 3f), false);
			hole.bStickOnHolePosition = true;
			l.Add(hole);
			Prefab(hole.gameObject);
			// A swinging bar over one lane: slide under it.
			AI_Malus bar = Malus("Malus_Slide", AC.eMalusType.Slide, 1, 1, 1, new Vector3(0f, 2.4f, 0f), new Vector3(1.6f, 2.2f, 0.6f), true);
			GameObject lamp = Thing(bar.gameObject, "Lamp", new Vector3(0f, 4f, 0f));
			bar.tObjectToDeactivate = new[] { lamp };
			TWEAK_AnimTrigger at = bar.gameObject.AddComponent<TWEAK_AnimTrigger>();
			at.scrptMalus = bar;
			at.aniAnimation = Anim(bar.transform.Find("Mesh").gameObject, "idle:1:loop", "swing:0.6", "swing_loop:1:loop");
			at.fDetectionDistance = 400f;
			at.sClipToPlayFirst = "swing";
			at.sClipToPlayQueued = "swing_loop";
			at.sInitClip = "idle";
			at.scrptParticlePlayer = Particles(bar.gameObject, new[] { "Particle_Dust" }, new[] { bar.transform }, new bool[1]);
			at.tiParticleToPlayOnFirstAnime = new[] { 0 };
			at.tiParticleToPlayOnQueuedAnime = new int[0];
			at.sSoundToPlayOnFirstAnime = "swing";
			at.sSoundToPlayOnQueuedAnime = "swing";
			GameObject shaker = Ui.Child(bar.gameObject, "Shaker");
			// The shaker's detection box is on its own layer and plays "shake" on contact.
			shaker.layer = LayerDetect;
			Box(shaker, new Vector3(0f, 1f, 0f), new Vector3(1.6f, 2f, 1f));
			Anim(shaker, "shake:0.3");
			shaker.AddComponent<TWEAK_AnimOnContact>().sAnimeName = "shake";
			l.Add(bar);
			Prefab(bar.gameObject);
			// A walker crossing the lanes, who steps aside when the runner slides into him.
			AI_Malus walker = Malus("Malus_Walker", AC.eMalusType.Stop, 1, 2, 0, new Vector3(0f, 0.8f, 0f), new Vector3(1f, 1.6f, 1f), true);
			GameObject head = Ui.Child(walker.gameObject, "Head");
			head.transform.localPosition = new Vector3(0f, 1.9f, 0f);
			Box(head, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f));
			// The head box passes its collisions on to the walker's obstacle script.
			head.AddComponent<TWEAK_ColliderSender>().script = walker;
			Animation body = Anim(walker.transform.Find("Mesh").gameObject, "walk:1:loop", "dodge:0.8");
			TWEAK_MovingPnj mp = walker.gameObject.AddComponent<TWEAK_MovingPnj>();
			mp.scrptMalus = walker;
			mp.aniAnimation = body;
			mp.fDetectionDistance = 900f;
			mp.fTimeDetection = 0.3f;
			mp.fSpeedMin = 0.5f;
			mp.fSpeedMax = 1.2f;
			mp.fMaxDstFromInitPos = 50f;
			GameObject avoid = Ui.Child(walker.gameObject, "AvoidZone");
			avoid.layer = LayerDetect;
			// The avoid zone extends 2 m in front of the walker toward negative z. It plays
			// "dodge" at 1.5 times speed when the player is in the Slide state.
			Box(avoid, new Vector3(0f, 1f, -2f), new Vector3(2f, 2f, 3f));
			TWEAK_AvoidPlayer ap = avoid.AddComponent<TWEAK_AvoidPlayer>();
			ap.fAnimeSpeed = 1.5f;
			ap.scrptMalus = walker;
			ap.aniAnimation = body;
			ap.sAvoidAnimationName = "dodge";
			ap.stateToAvoid = AC.ePlayerState.Slide;
			l.Add(walker);
			Prefab(walker.gameObject);
			return l;
		}

		// People beside the track (kept active in the pool, moved away when unused).
		static List<AI_Pnj> People()
		{
			List<AI_Pnj> l = new List<AI_Pnj>();
			GameObject go = new GameObject("Pnj_Walker");
			TWEAK_MovingPnj mp = go.AddComponent<TWEAK_MovingPnj>();
			mp.aniAnimation = Anim(go, "walk:1:loop");
			mp.fDetectionDistance = 2500f;
			mp.fTimeDetection = 0.5f;
			mp.fSpeedMin = 1f;
			mp.fSpeedMax = 2f;
			mp.fMaxDstFromInitPos = 25f;
			l.Add(go.AddComponent<AI_Pnj>());
			go = new GameObject("Pnj_Stroller");
			go.AddComponent<MeshRenderer>();
			TWEAK_PNJ_Translator tr = go.AddComponent<TWEAK_PNJ_Translator>();
			tr.trsfCur = go.transform;
			tr.fSpeed = 1f;
			l.Add(go.AddComponent<AI_Pnj>());
			go = new GameObject("Pnj_Idle");
			go.AddComponent<TWEAK_AnimRandomTime>().aniAnimation = Anim(go, "idle:2:loop");
			TWEAK_MeshSwitcher ms = go.AddComponent<TWEAK_MeshSwitcher>();
			ms.bIsNotDeativatedByPool = true;
			ms.mfMeshFilter = go.AddComponent<MeshFilter>();
			ms.tMeshes = new[] { new Mesh(), new Mesh() };
			l.Add(go.AddComponent<AI_Pnj>());
			go = new GameObject("Pnj_Waver");
			go.AddComponent<TWEAK_AnimRandomTime>().aniAnimation = Anim(go, "wave:1.5:loop");
			l.Add(go.AddComponent<AI_Pnj>());
			foreach (AI_Pnj p in l)
			{
				p.bDontDeactivateByPoolManager = true;
				Prefab(p.gameObject);
			}
			return l;
		}

		// Everything the pool holds, with how many of each.
		class LevelPrefabs
		{
			public AI_Block start, i, l, t;
			public List<AI_Malus> malus;
			public List<AI_Pnj> people;
			public List<AI_Particle> particles = new List<AI_Particle>();
			public List<AI_GameElement> pool = new List<AI_GameElement>();
			public List<int> counts = new List<int>();
			public GameObject player;

			public void Add(AI_GameElement e, int n)
			{
				pool.Add(e);
				counts.Add(n);
			}
		}

		static LevelPrefabs lpTrack;

		// Made once; made again after Host.Reset (which destroys the prefabs).
		static LevelPrefabs Track()
		{
			// Unity's == treats a destroyed object as null, so a destroyed player prefab makes the
			// whole set be built again.
			if (lpTrack == null || lpTrack.player == null)
			{
				lpTrack = BuildTrack();
			}
			return lpTrack;
		}

		static LevelPrefabs BuildTrack()
		{
			LevelPrefabs lp = new LevelPrefabs();
			lp.start = Block("Block_Start", AC.eBlockType.I, true);
			lp.i = Block("Block_I", AC.eBlockType.I, false);
			lp.l = Block("Block_L", AC.eBlockType.L, false);
			lp.t = Block("Block_T", AC.eBlockType.T, false);
			// The counts say how many copies of each prefab the pool manager is given, for example
			// 80 coins and 8 straight blocks.
			lp.Add(lp.start, 2);
			lp.Add(lp.i, 8);
			lp.Add(lp.l, 4);
			lp.Add(lp.t, 3);
			lp.Add(Placer(AC.eBlockType.I, false), 6);
			lp.Add(Placer(AC.eBlockType.I, true), 6);
			lp.Add(Placer(AC.eBlockType.L, false), 4);
			lp.Add(Placer(AC.eBlockType.L, true), 4);
			lp.Add(Placer(AC.eBlockType.T, false), 3);
			lp.Add(Bonus("Bonus_Coin", AC.eBonusType.Coins), 80);
			lp.Add(Bonus("Bonus_Nonos", AC.eBonusType.Nonos), 10);
			lp.malus = Obstacles();
			foreach (AI_Malus m in lp.malus)
			{
				lp.Add(m, 6);
			}
			lp.people = People();
			foreach (AI_Pnj p in lp.people)
			{
				lp.Add(p, 4);
			}
			lp.particles.Add(Particle("Particle_Coin", 0.5f, ""));
			lp.particles.Add(Particle("Particle_Crash", 1f, "crash"));
			lp.particles.Add(Particle("Particle_Dust", 0.5f, "dust"));
			lp.Add(lp.particles[0], 10);
			lp.Add(lp.particles[1], 3);
			lp.Add(lp.particles[2], 4);
			foreach (AI_Block b in new[] { lp.i, lp.l, lp.t })
			{
				if (b.scrptPnjPlacer != null)
				{
					b.scrptPnjPlacer.tscrptGameElement = lp.people.ToArray();
				}
			}
			lp.player = Player();
			return lp;
		}

		#endregion

		#region Player

		/// <summary>
		/// A 2 m trigger capsule. Mesh, pelvis and neck children serve as anchors for animations
		/// and particles. The spline-follower child carries its own trigger sphere and layer.
		/// </summary>
		static GameObject Player()
		{
			GameObject go = new GameObject("Player");
			go.layer = LayerPlayer;
			CapsuleCollider cc = go.AddComponent<CapsuleCollider>();
			cc.height = 2f;
			cc.radius = 0.5f;
			cc.isTrigger = true;
			AI_Player p = go.AddComponent<AI_Player>();
			go.AddComponent<TWEAK_Sound>();
			GameObject mesh = Ui.Child(go, "Mesh");
			Anim(mesh, "run:0.8:loop", "turn_left:0.4", "turn_right:0.4", "slide_enter:0.25", "slide_loop:0.5:loop", "slide_out:2.4",
				"jump_enter:0.3", "jump_loop:0.5:loop", "jump_out:0.5", "collision_jump_run_hole:1.5", "collision_slide_hole:1.5",
				"collision_jump_run:1.5", "collision_slide:1.5");
			GameObject pelvis = Ui.Child(mesh, "Pelvis");
			pelvis.transform.localPosition = new Vector3(0f, 0.6f, 0f);
			GameObject neck = Ui.Child(pelvis, "Neck");
			neck.transform.localPosition = new Vector3(0f, 0.9f, 0f);
			GameObject shadow = Thing(go, "Shadow", Vector3.zero);
			shadow.AddComponent<TWEAK_KeepOnFloor>();
			p.trsfBouleMesh = mesh.transform;
			p.trsfBoulePelvis = pelvis.transform;
			p.trsfBouleNeck = neck.transform;
			p.fFollowFactor = 10f;
			p.fJumpHeight = 2.5f;
			p.fJumpSpeed = 30f;
			// Six particle slots, matched by index to these anchors. The crash effect plays at the
			// neck, and only the last dust, at the shadow, is limited to the floor.
			Transform[] at = { pelvis.transform, pelvis.transform, pelvis.transform, neck.transform, pelvis.transform, shadow.transform };
			p.scrptParticlePlayer = Particles(go, new[] { "Particle_Dust", "Particle_Dust", "Particle_Dust", "Particle_Crash", "Particle_Dust", "Particle_Dust" },
				at, new[] { false, false, false, false, false, true });
			GameObject follower = Ui.Child(go, "SplineFollower");
			follower.layer = LayerFollower;
			SphereCollider sc = follower.AddComponent<SphereCollider>();
			sc.radius = 0.3f;
			sc.isTrigger = true;
			AI_SplineFollower sf = follower.AddComponent<AI_SplineFollower>();
			// The follower's width is 3.75 m, one and a half lane spacings.
			sf.fSplineWidth = 1.5f * W;
			sf.fInitialSpeed = 12f;
			sf.fSpeed = 12f;
			sf.easing = Ease.Easing.Linear;
			p.scrptSplineFollower = sf;
			return Prefab(go);
		}

		#endregion

		#region Scene

		/// <summary>
		/// Builds the run scene. The shared prefabs are wired to this scene's new stores and sound,
		/// so these assignments are repeated on every load. The pool, difficulty, block, input,
		/// camera, game and menu managers are each registered in the variable store.
		/// </summary>
		static void Level1()
		{
			DropOldScreens();
			Resources();
			SetLayers();
			LevelPrefabs lp = Track();
			LANROREX_VariableStore store = Store("music_level1");
			Creator();
			LANROREX_MalusStore malus = Add<LANROREX_MalusStore>("MalusStore");
			malus.tMalus = lp.malus.ToArray();
			malus.iNbMalusPerDifficulty = 4;
			malus.iNbCombinationPerDifficulty = 3;
			// Three difficulty entries, each a set of three fractions.
			malus.fDifficulty = new[] { Fractions(0.75f, 0f, 0.25f), Fractions(0.5f, 0f, 0.5f), Fractions(0.5f, 0f, 0.5f) };
			malus.tMalusList = new AC.MalusStoreArray[0];
			// The prefab blocks are pointed at this scene's malus store, which is a new object on
			// each load.
			foreach (AI_Block b in new[] { lp.start, lp.i, lp.l, lp.t })
			{
				b.scrptMalusStore = malus;
			}
			foreach (AI_Particle p in lp.particles)
			{
				// Only particles that have a sound name get the global sound player.
				p.scrptSound = p.sParticleSoundName != "" ? store.scrptGlobalSound : null;
			}
			lp.malus[2].GetComponent<TWEAK_AnimTrigger>().scrptSoundPlayer = store.scrptGlobalSound;

			LANROREX_PoolManager pool = Add<LANROREX_PoolManager>("PoolManager");
			pool.tObjects = lp.pool.ToArray();
			pool.tiNbObjectInPool = lp.counts.ToArray();
			store.scrptPoolManager = pool;

			LANROREX_DifficultyManager diff = Add<LANROREX_DifficultyManager>("DifficultyManager");
			// Each row lists integer weights, and the three entries below pair a block count (4,
			// 12, 1000000) with a difficulty index (0, 1, 2).
			diff.tiDifficultyTab = new[] { Ints(100), Ints(60, 40), Ints(40, 60), Ints(20, 80), Ints(0, 100) };
			diff.tiNbObstaclePerBlockTab = new[] { Ints(1, 1, 0, 0), Ints(2, 1, 1, 0), Ints(3, 2, 1, 0) };
			diff.tDifficultyByNbBlock = new[] { ByBlocks(4, 0), ByBlocks(12, 1), ByBlocks(1000000, 2) };
			diff.tiDifficultyTabForced = new AC.int2DArray[0];
			store.scrptDifficultyManager = diff;

			LANROREX_BlockPlacer placer = Add<LANROREX_BlockPlacer>("BlockPlacer");
			placer.goBlockStart = lp.start.gameObject;
			// Each block type is given two identical variant arrays, each holding one block.
			placer.tbscrptBlockI = new[] { Blocks(lp.i), Blocks(lp.i) };
			placer.tbscrptBlockL = new[] { Blocks(lp.l), Blocks(lp.l) };
			placer.tbscrptBlockT = new[] { Blocks(lp.t), Blocks(lp.t) };
			// The first phase lasts 6 blocks, and the next 1000000 blocks.
			placer.tiNbBlockPerPhase = new[] { 6, 1000000 };
			// The placer steps by the same 40 m used to build the blocks and lanes.
			placer.fBlockSize = S;
			store.scrptBlockPlacer = placer;

			store.scrptInputManager = Add<LANROREX_InputManager>("InputManager");

			GameObject cam = new GameObject("GameCamera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			BenchmarkFields(cam.AddComponent<LANROREX_Benchmark>());
			AI_Camera ac = cam.AddComponent<AI_Camera>();
			ac.fOffSetZ = 6f; ac.fOffSetY = 3f;
			ac.fOffSetZSlide = 5f; ac.fOffSetYSlide = 2f;
			ac.fOffSetZJump = 7f; ac.fOffSetYJump = 4f;
			ac.fHeadBangFactor = 0.05f;
			ac.vOffSetLookAt = new Vector3(0f, 1f, 0f);
			ac.fSplineOffSet = 1f;
			ac.fRollAmplitude = 2f;
			ac.fShakeTime = 0.5f;
			ac.fCameraIntroSpeed = 1f;
			store.scrptCamera = ac;

			LANROREX_GameManager gm = Add<LANROREX_GameManager>("GameManager");
			gm.fIntroDuration = 1f;
			gm.scrptSound = store.scrptGlobalSound;
			gm.sBonusSoundNames = new[] { "coin_1", "coin_2", "coin_3", "coin_4", "coin_5" };
			gm.fPreLoadingTimeBetweenSwitchPooledGroup = 0.5f;
			gm.goPlayerToInstantiate = lp.player;
			store.scrptGameManager = gm;

			LANROREX_InGameMenu menu = Add<LANROREX_InGameMenu>("InGameMenu");
			Menu(menu);
			menu.scrptGUIHUDPrefab = Screens.HUD();
			menu.scrptGUIPausePrefab = Screens.Pause();
			menu.scrptGUIBillzPrefab = Screens.Billz();
			menu.scrptGUIConfirmationPrefab = Screens.Confirmation();
			menu.scrptGUIOptionsPrefab = Screens.Options();
			menu.scrptGUIResultsPrefab = Screens.Results();
			menu.scrptGUIEndPrefab = Screens.End();
			menu.scrptGUIBoostSelectionPrefab = Screens.BoostSelection();
			menu.scrptGUILoadingPrefab = LoadingScreen(true);
			menu.scrptGUIHighScorePrefab = Screens.HighScore();
			menu.scrptGUIWaiterPrefab = Screens.Waiter();
			menu.scrptGUILoginPrefab = Screens.Login();
			menu.scrptGUIIncriptionPrefab = Screens.Inscription();
			menu.scrptGUITutorialPrefab = Screens.Tutorial();
			menu.scrptGUINonosPrefab = Screens.Nonos();
			menu.scrptGUICursorPrefab = Screens.Cursor();
			store.scrptInGameMenu = menu;
			Add<TWEAK_ResolutionListener>("ResolutionListener").scrptBaseMenu = menu;

			GameObject spawner = new GameObject("Spawner");
			spawner.tag = "Spawner";
			// The spawner sits at z = -20, where the lanes of the first block, centred on the
			// origin, begin.
			spawner.transform.position = new Vector3(0f, 0f, -S / 2f);
			store.scrptTutorial = TutorialTrack();
			Decor(store, cam.GetComponent<Camera>());
		}

		// The tutorial track, away from the game track: straight blocks and a step for each move.
		static LANROREX_Tutorial TutorialTrack()
		{
			GameObject root = new GameObject("TutorialTrack");
			root.transform.position = vTutorialOrigin;
			GameObject spawner = Ui.Child(root, "SpawnerTutorial");
			spawner.tag = "SpawnerTutorial";
			spawner.transform.localPosition = new Vector3(0f, 0f, -S / 2f);
			LANROREX_Tutorial tuto = root.AddComponent<LANROREX_Tutorial>();
			tuto.tscrptBlocks = new AI_Block[5];
			for (int i = 0; i < tuto.tscrptBlocks.Length; i++)
			{
				GameObject go = Ui.Child(root, "TutorialBlock" + i);
				go.transform.localPosition = new Vector3(0f, 0f, i * S);
				tuto.tscrptBlocks[i] = TrackBlock(go, AC.eBlockType.I, true);
			}
			AC.eTutorialStep[] steps = { AC.eTutorialStep.SwitchSplineLeft, AC.eTutorialStep.SwitchSplineRight, AC.eTutorialStep.Slide,
				AC.eTutorialStep.Jump, AC.eTutorialStep.End };
			for (int i = 0; i < steps.Length; i++)
			{
				GameObject go = Ui.Child(root, "Step" + steps[i]);
				go.layer = LayerStep;
				go.transform.localPosition = new Vector3(0f, 0f, 10f + 25f * i);
				// Each step box is as wide as a straight block's collider, 11.5 m, and is 6 m high
				// and 4 m deep.
				Box(go, new Vector3(0f, 2f, 0f), new Vector3(3f * W + 4f, 6f, 4f));
				go.AddComponent<AI_TutorialStep>().tutorialStep = steps[i];
			}
			return tuto;
		}

		// Things in the scene that are only there to be seen (and heard).
		static void Decor(LANROREX_VariableStore store, Camera gameCamera)
		{
			// A looping 3D fountain sound heard up to 30 m away, played through the scene's global
			// sound player.
			TWEAK_SimpleSoundCreator fountain = Thing(new GameObject("Square"), "Fountain", new Vector3(12f, 0f, -10f)).AddComponent<TWEAK_SimpleSoundCreator>();
			fountain.tsSoundName = new[] { "fountain" };
			fountain.tbLoop = new[] { true };
			fountain.tb3DSound = new[] { true };
			fountain.tf3DMaxDistance = new[] { 30f };
			fountain.tf3DDoplerEffect = new[] { 0f };
			fountain.scrptSound = store.scrptGlobalSound;
			GameObject ground = new GameObject("Ground");
			Material mat = new Material();
			mat.mainTexture = new Texture2D(4, 4);
			ground.AddComponent<MeshRenderer>().sharedMaterial = mat;
			ground.AddComponent<TWEAK_MipMapBias>().fMipMapBias = -0.5f;
			new GameObject("FPS").AddComponent<GUIText>().gameObject.AddComponent<TWEAK_FPS_Counter>().updateInterval = 0.5f;
			new GameObject("IntroBanner").AddComponent<TWEAK_DelayedDestroy>().fDelay = 5f;
			new GameObject("Statue").AddComponent<test>();
			// A second camera with a viewport tied to the game camera, with corner children placed
			// 10 m right and 10 m down of each other.
			GameObject mini = new GameObject("MinimapCamera");
			mini.AddComponent<Camera>();
			UIViewport vp = mini.AddComponent<UIViewport>();
			vp.sourceCamera = gameCamera;
			vp.topLeft = Ui.Child(mini, "TopLeft").transform;
			vp.bottomRight = Ui.Child(mini, "BottomRight").transform;
			vp.bottomRight.localPosition = new Vector3(10f, -10f, 0f);
		}

		/// <summary>
		/// Each of these helpers wraps its arguments in the container type that the manager fields
		/// take.
		/// </summary>
		static AC.DifficultyStore Fractions(params float[] f)
		{
			AC.DifficultyStore d = new AC.DifficultyStore();
			d.element = f;
			return d;
		}

		static AC.int2DArray Ints(params int[] v)
		{
			AC.int2DArray a = new AC.int2DArray();
			a.element = v;
			return a;
		}

		static AC.DifficultyByBlockDistance ByBlocks(int n, int d)
		{
			AC.DifficultyByBlockDistance x = new AC.DifficultyByBlockDistance();
			x.iNbBlock = n;
			x.iDifficulty = d;
			return x;
		}

		static AC.BlockArray Blocks(params AI_Block[] b)
		{
			AC.BlockArray a = new AC.BlockArray();
			a.tBlocs = b;
			return a;
		}

		#endregion
	}
}
