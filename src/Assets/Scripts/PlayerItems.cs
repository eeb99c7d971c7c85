using UnityEngine;
using System.Collections.Generic;

public class PlayerItems : MonoBehaviour {
	
	public static List<GameObject> HomingMissile_List = new List<GameObject>();
	
	public GameObject PlayerButtonGuide_GameObject;
	public PlayerButtonGuide PlayerButtonGuide_Script;
	
	public GameObject ShowStats;
	public GameObject ShowIsTyping;
	public GameObject ActiveItemReady;
	public GameObject StackingItemEff;
	
	public ParticleSystem SuperJumpBoots;
	public ParticleSystem DamageBoost;
	public ParticleSystem CrazyBombs_Particles;
	
	public Renderer BoostedJumpsRamp_Renderer;
	
	public float EmitSpikes_Timer = 0;
	
	[System.NonSerialized]
	public GameObject Drone1, Drone2, Drone3;
	
	public GameObject ElectricField_GameObject;
	public ElectricField ElectricField_Script;
	
	[System.NonSerialized]
	public GameObject HomingMissile1;
	public float HomingMissile1_Timer = 0;
	
	[System.NonSerialized]
	public GameObject SuperMissile;
	public float SuperMissile_Timer = 0;
	
	public GameObject SpinningMace_GameObject;
	
	public GameObject HoverPack_GameObject;
	public HoverPack HoverPack_Script;
	
	[System.NonSerialized]
	public GameObject KamikazeBomb_GameObject;
	[System.NonSerialized]
	public GameObject MeleeDrone_GameObject;
	
	public float BurstShots_Timer = 0;
	
	public GameObject ProjectileShield_GameObject;
	
	public float SnowFlakes_Timer = 0;
	
	public Renderer GatlingGunCharge_Renderer;
	public float GatlingGun_ChargeTimer = 0;
	public float GatlingGun_ShootTimer = 0;
	public float GatlingGun_FireTimer = 0;
	public Vector3 GatlingGun_ToAttackDir = Vector3.zero;
	
	public float MagicStick_Timer = 0;
	public float SpikedBall_Timer = 0;
	public float Grenade_Timer = 0;
	public float TNT_Timer = 0;
	
	public GameObject LaserCannonParent_GameObject;
	public Transform LaserCannon_Transform;
	public Transform Laser_Transform;
	public ParticleSystem Laser_Particles;
	public AudioSource Laser_Audio;
	
	public GameObject HeadPlantParent_GameObject;
	public Transform HeadPlantParent_Transform;
	public HeadPlant HeadPlantParent_Script;
	public Animation HeadPlant_Animation;
	public Transform HeadPlant_Pivot;
	public Transform HeadPlant_MouthPivot;
	public Transform HeadPlant_WireMidPoint;
	public AudioSource HeadPlant_Audio;
	[System.NonSerialized]
	public Transform HeadPlant_ToAttack;
	public float HeadPlant_AttackTimer = 0;
	public float HeadPlant_DoAttackAnim = 0;
	public float HeadPlant_DirTimer = 0;
	public float HeadPlant_DamageTimer = 0;
	
	public GameObject SwirlShots_GameObject;
	
	public GameObject HookRope_GameObject;
	public GameObject HookRope_Hook;
	public Renderer HookRope_Hook_Renderer;
	public GameObject HookRope_Rope;
	public Renderer HookRope_Rope_Renderer;
	public float HookRope_AttackTimer = 0;
	
	[System.NonSerialized]
	public List<GameObject> WhimsicalStar_List = new List<GameObject>();
	
	public GameObject GlitchBossLaser_GameObject;
	public Transform GlitchBossLaser_Transform;
	public Transform GlitchBossLaser_Joint1;
	public SkinnedMeshRenderer GlitchBossLaser_Renderer;
	public Renderer GlitchBossLaser_LaserGlowRenderer;
	public AudioSource GlitchBossLaser_Audio;
	public float GlitchBossLaser_Timer = 0;
	public float GlitchBossLaser_Rot = 0;
	public float GlitchBossLaser_RotLerp = 0;
	public float GlitchBossLaser_Length = 0;
	public float GlitchBossLaser_Bend = 0;
	public float GlitchBossLaser_BendReduce = 0;
	public float GlitchBossLaser_LaserHitTimer = 0;
	[System.NonSerialized]
	public List<GameObject> GlitchBossLaser_EnemiesHit = new List<GameObject>();
	
	public GameObject SafetyDuck_GameObject;
	public Renderer SafetyDuck_Renderer;
	
	public GameObject SafetyBubble_GameObject;
	public Renderer SafetyBubble_Renderer;
	
	public GameObject GlitchPixelEff_GameObject;
	
	public ParticleSystem GlitchHSV_Particles;
	public AudioSource GlitchHSV_Audio;
}
