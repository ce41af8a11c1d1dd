/*
 * Inspector-set settings for the road and for the props that scroll past the caravan, with no
 * behaviour of their own. Each prop entry also carries two runtime lists of GameObjects, pooled
 * and active, which are not serialized and so start empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentera.Environment
{
	[Serializable]
	public class CaravanScrollingProp
	{
		public GameObject GameObject;
		public float Width;
		/// <summary>
		/// Range limits only the inspector slider; code can still assign values outside 0 to 50.
		/// </summary>
		[Range( 0.0f, 50.0f )]
		public float MinDistancePushedOut;
		[Range( 0.0f, 50.0f )]
		public float MaxDistancePushedOut;
		public bool RandomRotaion;
		[Range( 0.0f, 1.0f )]
		public float Density = 0.5f;
		[Range( 0.0f, 3.0f )]
		public float MinScale = 1.0f;
		[Range( 0.0f, 3.0f )]
		public float MaxScale = 1.0f;
		public int InitialPoolSize = 30;
		[NonSerialized]
		public List<GameObject> PooledGameObjects = new List<GameObject>();
		[NonSerialized]
		public List<GameObject> ActiveGameObjects = new List<GameObject>();
	}

	[Serializable]
	public class CaravanScrollingPropList
	{
		public CaravanScrollingProp[] m_props = new CaravanScrollingProp[0];
		[Range( 0.0f, 20.0f )]
		public float RoadWidth = 15.0f;
		[Range( 0.0f, 10.0f )]
		public float Speed = 1.0f;
		[Range( 0.0f, 10.0f )]
		public float SpeedVariation = 1.0f;
		[Range( 0.0f, 10.0f )]
		public float SpeedVariationRate = 1.0f;
	}
}
