/*
 * Holds the active effects and prunes them. Calling IsBusy both reports whether any effect is
 * still running and discards the finished ones, while Purge discards every effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectList
{

	private	FlexList effects;
	private FlexList toBeRemoved;
	public EffectList()
	{
		effects=new FlexList();
		toBeRemoved=new FlexList();
	}
	
   //--------------------------------------------------------------------------
   public bool IsBusy()
   {
   		// Finished effects are gathered first and removed afterwards, so the list is not changed
   		// during the indexed loop. An empty list returns false.
   		bool flagBusy=false;
   		int n=effects.Count;
   		for(int i=0; i < n; i++)
   		{
   			Effect efc=(Effect)effects[i];
   			if(efc.IsBusy())
   				flagBusy=true;
   			else
   				toBeRemoved.Add(efc);
   		}
   		if(toBeRemoved.Count > 0)
   		{
   			for(int i=0; i < toBeRemoved.Count; i++)
   			{
   				Effect efc=(Effect)toBeRemoved[i];
   				effects.Remove(efc);
   				efc.Discard();
   			}
   			toBeRemoved.Clear();
   		}
   		return flagBusy;
   }
   //--------------------------------------------------------------------------
    public void Purge()
   	{
   		// Discards every effect, busy or not, and leaves the list empty.
   		int n=effects.Count;
   		for(int i=0; i < n; i++)
   		{
   			Effect efc=(Effect)effects[i];
   			toBeRemoved.Add(efc);
   		}
   		if(toBeRemoved.Count > 0)
   		{
   			for(int i=0; i < toBeRemoved.Count; i++)
   			{
   				Effect efc=(Effect)toBeRemoved[i];
   				effects.Remove(efc);
   				efc.Discard();
   			}
   			toBeRemoved.Clear();
   		}
   	}   
   //--------------------------------------------------------------------------
   public void Add(Effect effect)
   {
   		effects.Add(effect);
   }
   //--------------------------------------------------------------------------
   public Effect Get(int index)
   {
   		// There is no bounds check here. The index must be below the current count, which shrinks
   		// whenever IsBusy removes finished effects.
   		return (Effect)effects[index];
   }
}
