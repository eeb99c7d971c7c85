/*
 * Marks an NPC that wants the item named in LostItem; each registers its transform in a shared
 * list for LostItem to scan, and RPCs record deliveries.
 */
using System;
using System.Collections.Generic;
using MyFunctions;
using UnityEngine;
public class LostItemNpc : MonoBehaviour
{
		public static List<Transform> LostItemNpcList = new List<Transform>();
		
		public string LostItem = string.Empty;
		public int ItemReceived=0;
		
		public bool JustReceivedLostItem;
		
		void Start()
		{
				LostItemNpcList.Add(transform);
		}
		
		void OnDestroy()
		{
				LostItemNpcList.RemoveAt(LostItemNpcList.IndexOf(transform));
		}
		
		[PunRPC]
		void Received()
		{
				ItemReceived +=1;
		}
		[PunRPC]
		void JustReceived()
		{
				JustReceivedLostItem=true;
		}
}
