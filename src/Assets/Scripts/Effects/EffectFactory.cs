using UnityEngine;

public abstract class EffectFactory
{
	public const int NONE=-1;
	public const int BAS_FAILURE=0;
	public const int BAS_LEVEL_UP=1;
	public const int BAS_HP_LOSS=3;
	public const int BAS_ATTRIBUTE_CHANGE=4;
	public const int BAS_GET_KILL_REWARD=5;
	public const int ATK_ARROW=100;
	public const int ATK_BLUNT_WPN=101;
	public const int ATK_SPEAR=102;
	public const int ATK_SLASH=103;
	public const int ATK_THUNDER=104;
	public const int ATK_FIRE=105;
	public const int ATK_STAFF=106;
	public const int ATK_EXPLODE=107;
	public const int ATK_ANIMAL=108;
	public const int ATK_FIRE_HOLY=109;
	public const int ATK_BLOOD_BOLT=110;
	public const int SPM_SHIELD=200;
	public const int SPM_HEAL=201;
	public const int SPM_DISTRACT=202;
	public const int SPM_TELEPORT=203;
	public const int SPM_SKULL=204;
	public const int SPM_CURE=205;
	public const int SPM_WEAKEN=206;
	public const int SPM_STEALTH=211;

	public static Effect Create(SystemRegistry reg, int effectId, bool flagSound, int posX, int posY, System.Object param1, System.Object param2, System.Object param3)
	{
		switch(effectId)
		{
		case NONE:
			EffectScrollingText efcNone=reg.factory.CreateEffectScrollingText(reg, "", GameConfiguration.COLOR_RED, GameConfiguration.SOUND_NONE);
			efcNone.Init(reg);
			efcNone.SetXYAndSpeed(posX, posY, 1.0f);
			return efcNone;
		case BAS_FAILURE:
			EffectScrollingText efc0=reg.factory.CreateEffectScrollingText(reg, "Failed", GameConfiguration.COLOR_RED, flagSound ? GameConfiguration.SOUND_FAILURE : GameConfiguration.SOUND_NONE);
			efc0.Init(reg);
			efc0.SetXYAndSpeed(posX, posY, 1.0f);
			return efc0;
		case BAS_LEVEL_UP:
			EffectScrollingText efc1=reg.factory.CreateEffectScrollingText(reg, "Lvl Up", GameConfiguration.COLOR_WHITE, GameConfiguration.SOUND_NONE);
			efc1.Init(reg);
			efc1.SetXYAndSpeed(posX, posY, 1.0f);
			return efc1;
		case BAS_HP_LOSS:
			int hp=(int)param1;
			bool flagCriticalHit=(bool)param2;
			EffectHPLoss efc3=reg.factory.CreateEffectHPLoss(reg, flagCriticalHit, hp);
			efc3.SetXY(posX, posY);
			return efc3;
		case BAS_ATTRIBUTE_CHANGE:
			string attribute=(string)param1;
			int value=(int)param2;
			string attribute_value=attribute+"+"+value;
			byte attributeColor=GameConfiguration.COLOR_BLUE;
			if(value < 0)
			{
				attribute_value=attribute+value;
				attributeColor=GameConfiguration.COLOR_RED;
			}  
			EffectScrollingText efc4=reg.factory.CreateEffectScrollingText(reg, attribute_value, attributeColor, GameConfiguration.SOUND_NONE);  
			efc4.Init(reg);
			efc4.SetXYAndSpeed(posX, posY, 1.0f);
			return efc4; 
		case BAS_GET_KILL_REWARD:
			string kill_reward=(string)param1;
			EffectScrollingText efc5=reg.factory.CreateEffectScrollingText(reg, kill_reward, 3,GameConfiguration.SOUND_NONE);
			efc5.Init(reg);
			efc5.SetXYAndSpeed(posX, posY, 1.0f);  
			return efc5; 
			
		case ATK_ARROW:
			Coord arrowFromPos=(Coord)param1;
			string tag_arrow=(string)param2;
			byte soundId_arrow=(byte)param3;
			float arrowSpeed=0.08f;
			EffectMissile efc100=reg.factory.CreateEffectMissile(reg, 3, arrowFromPos, new Coord(posX, posY), arrowSpeed, tag_arrow, flagSound ? soundId_arrow : GameConfiguration.SOUND_NONE,false);
			efc100.SetFrameSequence(new int[]{0});
			return efc100;
		case ATK_BLUNT_WPN:
			EffectFrameSequence efc7=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_BLOW : GameConfiguration.SOUND_NONE);
			efc7.SetXY(posX, posY);
			efc7.SetFrameSequence(new int[] {0,1,2,3,4});
			efc7.SetFrameSequenceSpeed(0.06f);
			return efc7;
		case ATK_ANIMAL:
			EffectFrameSequence efc110=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_ANIMAL_GROWL : GameConfiguration.SOUND_NONE);
			efc110.SetXY(posX, posY);
			efc110.SetFrameSequence(new int[] {0,1,2,3,4});
			efc110.SetFrameSequenceSpeed(0.06f);
			return efc110;	
		case ATK_SPEAR:
			EffectFrameSequence efc8=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_SPEAR : GameConfiguration.SOUND_NONE);
			efc8.SetXY(posX, posY);
			efc8.SetFrameSequence(new int[] {0,1,2,3,4});
			efc8.SetFrameSequenceSpeed(0.06f);
			return efc8;
		case ATK_SLASH:
			EffectFrameSequence efc9=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_SLASH : GameConfiguration.SOUND_NONE);
			efc9.SetXY(posX, posY);
			efc9.SetFrameSequence(new int[] {0,1,2,3,4});
			efc9.SetFrameSequenceSpeed(0.06f);
			return efc9;
		case ATK_STAFF:
			Coord staffFromPos=(Coord)param1;
			float staffSpeed=0.08f;
			EffectMissile efc106=reg.factory.CreateEffectMissile(reg, 3, staffFromPos, new Coord( posX,posY), staffSpeed, "ef_arrow.png", flagSound ? GameConfiguration.SOUND_STAFF_MISSILE : GameConfiguration.SOUND_NONE,false);
			efc106.SetFrameSequence(new int[]{2});
			return efc106;
		case ATK_EXPLODE:
			EffectFrameSequence efc11=reg.factory.CreateEffectFrameSequence8(reg, "ef4.png", 
			
			flagSound ? GameConfiguration.SOUND_EXPLODE : GameConfiguration.SOUND_NONE);
			efc11.SetXY(posX, posY);
			efc11.SetFrameSequence(new int[] {0,1,2,3,4,5,6,7});
			efc11.SetFrameSequenceSpeed(0.06f);
			return efc11;
		case ATK_THUNDER:
			EffectFrameSequence efc_thunder=reg.factory.CreateEffectFrameSequence(reg, "ef3.png", 
			
			flagSound ? GameConfiguration.SOUND_THUNDER : GameConfiguration.SOUND_NONE );
			efc_thunder.SetXY(posX, posY);
			efc_thunder.SetFrameSequence(new int[] {0,1,2,3,4,3,0,1,2,3,4,3});
			efc_thunder.SetFrameSequenceSpeed(0.065f);
			return efc_thunder; 			
		case ATK_BLOOD_BOLT:
			EffectFrameSequence efc12=reg.factory.CreateEffectFrameSequence(reg, "ef_blood_bolt.png", 
			
			flagSound ? GameConfiguration.SOUND_THUNDER : GameConfiguration.SOUND_NONE );
			efc12.SetXY(posX, posY);
			efc12.SetFrameSequence(new int[] {0,1,2,3,4,3,0,1,2,3,4,3});
			efc12.SetFrameSequenceSpeed(0.065f);
			return efc12;
		case ATK_FIRE:
			EffectFrameSequence efc22=reg.factory.CreateEffectFrameSequence8(reg, "ef4.png", 
			
			flagSound ? GameConfiguration.SOUND_FIRE : GameConfiguration.SOUND_NONE);
			efc22.SetXY(posX, posY);
			efc22.SetFrameSequence(new int[] {0,1,2,3,4,5,6,7});
			efc22.SetFrameSequenceSpeed(0.06f);
			return efc22;		
		case ATK_FIRE_HOLY:
			EffectFrameSequence efc221=reg.factory.CreateEffectFrameSequence(reg, "ef15.png", 
			
			flagSound ? GameConfiguration.SOUND_FIRE : GameConfiguration.SOUND_NONE);
			efc221.SetXY(posX, posY);
			efc221.SetFrameSequence(new int[] {0,1,2,3,4,3,2,1});
			efc221.SetFrameSequenceSpeed(0.06f);
			return efc221;
		case SPM_SHIELD:
			EffectFrameSequence efc13=reg.factory.CreateEffectFrameSequence(reg, "ef6.png", 
			
			flagSound ? GameConfiguration.SOUND_SHIELD : GameConfiguration.SOUND_NONE);
			efc13.SetXY(posX, posY);
			efc13.SetFrameSequence(new int[] {0,1,2,3,4,4,4,4,4,4,4,4,4,4});
			efc13.SetFrameSequenceSpeed(0.04f);
			return efc13;
		case SPM_STEALTH:
			EffectFrameSequence efc_stealth=reg.factory.CreateEffectFrameSequence(reg, "ef_stealth.png", 
			
			flagSound ? GameConfiguration.SOUND_VANISH : GameConfiguration.SOUND_NONE);
			efc_stealth.SetXY(posX, posY);
			efc_stealth.SetFrameSequence(new int[] {0,1,2,3});
			efc_stealth.SetFrameSequenceSpeed(0.07f);
			return efc_stealth;						
		case SPM_HEAL:
			EffectScrollingImage efc14=reg.factory.CreateEffectScrollingImage(reg, "ef10.png", 
			
			flagSound ? GameConfiguration.SOUND_HEAL : GameConfiguration.SOUND_NONE);
			efc14.SetXYAndSpeed(posX, posY, 1.1f);
			return efc14;
		case SPM_WEAKEN:
			EffectScrollingImage efc_weaken=reg.factory.CreateEffectScrollingImage(reg, "ef14.png", 
			
			flagSound ? GameConfiguration.SOUND_BEWITCH : GameConfiguration.SOUND_NONE);
			efc_weaken.SetXYAndSpeed(posX, posY, 1.1f);
			return efc_weaken;  
		case SPM_CURE:
			EffectScrollingImage efc_cure=reg.factory.CreateEffectScrollingImage(reg, "ef13.png", 
			
			flagSound ? GameConfiguration.SOUND_HEAL : GameConfiguration.SOUND_NONE);
			efc_cure.SetXYAndSpeed(posX, posY, 1.1f);
			return efc_cure;			
		case SPM_TELEPORT:
			EffectFrameSequence efc17=reg.factory.CreateEffectFrameSequence(reg, "ef1.png", 
			
			flagSound ? GameConfiguration.SOUND_TELEPORT : GameConfiguration.SOUND_NONE);
			efc17.SetXY(posX, posY);
			efc17.SetFrameSequence(new int[] {0,1,2,3,4});
			efc17.SetFrameSequenceSpeed(0.05f);
			return efc17;
		case SPM_DISTRACT:
			EffectScrollingImage efc16=reg.factory.CreateEffectScrollingImage(reg, "ef8.png", 
			
			flagSound ? GameConfiguration.SOUND_BEWITCH : GameConfiguration.SOUND_NONE);
			efc16.SetXYAndSpeed(posX, posY, 1.1f);
			return efc16;
		case SPM_SKULL:
			EffectScrollingImage efc15=reg.factory.CreateEffectScrollingImage(reg, "ef11.png", 
			
			flagSound ? GameConfiguration.SOUND_SKULL : GameConfiguration.SOUND_NONE);
			efc15.SetXYAndSpeed(posX, posY, 1.1f);
			return efc15;
		}
		return null;
	}

	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	public static int GetWpnRelatedEffectId(Char chrAttacker)
	{
		if(chrAttacker.GetRace()==CharConstants.RACE_ANIMAL)
			return ATK_ANIMAL;
			
		switch(chrAttacker.GetWpnCatalogId())
		{		
		case Item.CATALOG_ID_STAFFS:
			return ATK_STAFF;
		case Item.CATALOG_ID_SWORDS:
			return ATK_SLASH;
		case Item.CATALOG_ID_BOWS:
			return ATK_ARROW;
		case Item.CATALOG_ID_SPEARS:
			return ATK_SPEAR;
		}
		return ATK_BLUNT_WPN;
	}		
	
	
}
