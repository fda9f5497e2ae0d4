// Combat: the object pools and their prefabs (bullets, rockets, particles, flag UI), the depot of weapon and item
// prefabs, the item spawner, the hp-bar and flag UI managers, and the layer rows of bullets and items.
using UnityEngine;

namespace Host
{
	public partial class SceneBuilder
	{
		void CreateCombat()
		{
			// The rocket and the grenade share this one AreaDamage prefab, so its radius of 10
			// sets the blast size for both of them.
			GameObject areaDamage = Prefab("AreaDamage");
			Add<AreaDamage>(areaDamage, "radius", 10);

			// Size order is x, y, z. A rocket's trigger box is 0.5 wide, 0.5 high and trails 2.5
			// behind its origin; a bullet's is thinner and trails 3.5.
			GameObject rocket = Shot("Rocket", new Vector3(0.5f, 0.5f, 2.5f));
			Add<Rocket>(rocket, "areaDamage", areaDamage, "crashSound", Clip("RocketCrash"));
			GameObject bullet = Shot("Bullet", new Vector3(0.3f, 0.3f, 3.5f));
			Add<Bullet>(bullet);

			// NGUILayer puts the flag prefab on the layer that the NGUI camera draws, like the hp
			// bar below.
			GameObject flagUI = Prefab("FlagUI");
			flagUI.layer = LayerNGUI;
			// The flag pops in from 1.5 times its size over 0.3 s.
			Add<FlagUI>(flagUI, "uiSprite", Obj("Icon", flagUI).AddComponent<UISprite>(),
				"arrow_uiSprite", Obj("Arrow", flagUI).AddComponent<UISprite>(),
				"flagUI_TweenScale", Add<TweenScale>(flagUI, "from", Vector3.one * 1.5f, "duration", 0.3f),
				"showSound", Clip("FlagShow", 0.5f));

			// The pool gets one prefab for each of the six particle kinds, plus the flag, rocket
			// and bullet prefabs.
			Add<GamePool>(Obj("GamePool"), "flagUI", flagUI, "treeParticle", Particle(ParticleType.Tree),
				"bulletSmoke", Particle(ParticleType.BulletSmoke), "sparkParticle", Particle(ParticleType.Spark),
				"explosion", Particle(ParticleType.Explosion), "rocketSmoke", Particle(ParticleType.RocketSmoke),
				"sprayOfWater", Particle(ParticleType.SprayOfWater), "rocket", rocket, "bullet", bullet);

			// Weapons (placeholder stats: short fights, a rival falls to 2-5 bullets) and the pickups that hand them out.
			GameObject grenade = Prefab("Grenade");
			Add<Grenade>(grenade, "areaDamage", areaDamage);
			GameObject depot = Obj("WeaponsAndItemsDepot");
			depot.tag = "WeaponsAndItemsDepot";
			// The Weapon arguments run range, accuracy, bandolier count, rounds per bandolier,
			// seconds between shots, reload seconds and damage. For example, the pistol has 2
			// bandoliers of 6 rounds, fires every 0.5 s, reloads in 2 s and deals 5 per hit. The
			// heart item hands out no weapon (WeaponType.None).
			WeaponsAndItemsDepot d = Add<WeaponsAndItemsDepot>(depot,
				"pistolWeapon", Weapon(WeaponType.Pistol, 40, 3, 2, 6, 0.5f, 2, 5),
				"shotgunWeapon", Weapon(WeaponType.Shotgun, 30, 5, 1, 4, 1, 2, 5),
				"machineGunWeapon", Weapon(WeaponType.MachineGun, 50, 4, 1, 20, 0.15f, 3, 5),
				"rpgWeapon", Weapon(WeaponType.RPG, 60, 2, 1, 2, 1.5f, 2, 15),
				"grenadeWeapon", Weapon(WeaponType.Grenade, 30, 3, 1, 3, 1.5f, 2, 15, grenade),
				"ak47Weapon", Weapon(WeaponType.AK47, 50, 3, 1, 8, 0.4f, 2, 5),
				"heartItem", Item("HeartItem", GameItemType.Heart, WeaponType.None, FlagType.Heart),
				"shotgunItem", Item("ShotgunItem", GameItemType.Weapon, WeaponType.Shotgun, FlagType.Shotgun),
				"machineGunItem", Item("MachineGunItem", GameItemType.Weapon, WeaponType.MachineGun, FlagType.MachineGun),
				"rpgItem", Item("RPGItem", GameItemType.Weapon, WeaponType.RPG, FlagType.RPG),
				"grenadeItem", Item("GrenadeItem", GameItemType.Weapon, WeaponType.Grenade, FlagType.Grenade),
				"ak47Item", Item("AK47Item", GameItemType.Weapon, WeaponType.AK47, FlagType.AK47));
			// `1 << LayerGround` is a mask with only the ground layer's bit set. It is not a plain
			// layer index like the values given to `.layer`.
			Add<ItemCreater>(Obj("ItemCreater"), "weaponsAndItemsDepot", d, "groundLayer", 1 << LayerGround);

			// Hp bars and flags live under the UI root.
			GameObject hpUI = Prefab("HpUI");
			hpUI.layer = LayerNGUI;
			GameObject bar = Obj("HpBar", hpUI);
			bar.AddComponent<UISprite>().spriteName = "HpBar";
			// The hp label sits under the bar object, not directly under the HpUI root.
			Add<HpUI>(hpUI, "bar", bar, "hp_UILabel", Label(bar, "Hp"));
			GameObject hpUIManager = Obj("HpUIManager", uiRoot);
			hpUIManager.tag = "HpUIManager";
			Add<HpUIManager>(hpUIManager, "hpUI_Prefab", hpUI);
			Obj("FlagUIManager", uiRoot).AddComponent<FlagUIManager>().gameObject.tag = "FlagUIManager";

			// Bullets and rockets meet only car bodies and obstacles; items only car bodies.
			for (int l = 0; l < 32; l++)
			{
				// `IgnoreLayerCollision` sets a pair in both directions, and the last call for a
				// pair decides it. So any other rows touching the bullet or item layer must agree.
				// A layer is also paired with itself here, so bullets ignore bullets and items
				// ignore items.
				Physics.IgnoreLayerCollision(LayerBullet, l, l != LayerCarBody && l != LayerObstacle);
				Physics.IgnoreLayerCollision(LayerItem, l, l != LayerCarBody);
			}
		}

		// A pooled projectile: a trigger box stretched backwards so a fast shot cannot skip a car body between steps.
		GameObject Shot(string name, Vector3 size)
		{
			GameObject s = Prefab(name);
			s.layer = LayerBullet;
			s.AddComponent<Rigidbody>().useGravity = false;
			BoxCollider box = s.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// The centre is shifted back by half the length, so the box runs from the origin to
			// size.z behind it. For a rocket the centre is at -1.25, so the box spans z 0 to -2.5.
			box.center = new Vector3(0, 0, -size.z / 2);
			box.size = size;
			return s;
		}

		GameObject Particle(ParticleType type)
		{
			// The prefab name comes from the enum, for example "ExplosionParticle".
			GameObject p = Prefab(type + "Particle");
			// An explosion lasts 2 and every other particle kind lasts 1.
			Add<ParticleControl>(p, "particleType", type, "duration", type == ParticleType.Explosion ? 2 : 1);
			return p;
		}

		GameObject Weapon(WeaponType type, int range, float accuracy, int bandolier, int rounds, float interval, float reload,
			int damage, GameObject grenade = null)
		{
			GameObject w = Prefab(type.ToString());
			GameObject model = Obj("Model", w);
			// One click clip serves for the dry fire, clip out/in, slide and chain sounds.
			AudioClip click = Clip("WeaponClick", 0.3f);
			Add<WeaponAudio>(w, "fire", Clip(type + "Fire", 0.5f), "dryFire", click, "clipOut", click, "clipIn", click,
				"slidePull", click, "slideRelease", click, "chain", click);
			// The fire point sits 1.5 ahead of the weapon. `grenadePrefab` stays null except for
			// the grenade weapon.
			Add<Weapon>(w, "weaponType", type, "range", range, "accuracy", accuracy, "maxBandolier", bandolier,
				"ammunitionQuantityPerBandolier", rounds, "shotInterval", interval, "reloadingTime", reload, "damage", damage,
				"firePoint", Obj("FirePoint", w, new Vector3(0, 0, 1.5f)).transform,
				"myMeshRenderer", model.AddComponent<MeshRenderer>(), "grenadePrefab", grenade);
			return w;
		}

		GameObject Item(string name, GameItemType type, WeaponType weapon, FlagType flag)
		{
			GameObject i = Prefab(name);
			i.tag = "Item";
			i.layer = LayerItem;
			BoxCollider box = i.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// A box 2 high centred at y 1 spans y 0 to 2, so it stands on the item's origin.
			box.center = new Vector3(0, 1, 0);
			box.size = new Vector3(3, 2, 3);
			Add<GameItem>(i, "gameItemType", type, "weaponType", weapon, "flagType", flag, "beHitSound", Clip("ItemHit"));
			// The model is raised 1, to the box's middle height, and spins at 90.
			Add<GameItemEffect>(Obj("Model", i, new Vector3(0, 1, 0)), "rotateSpeed", 90);
			return i;
		}
	}
}
