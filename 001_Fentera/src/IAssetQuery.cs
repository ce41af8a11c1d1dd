/*
 * Asset lookup over Unity objects that also implement IAsset: find by id, by GUID or by both, add
 * an asset, and check whether one is bookmarked.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IAssetQuery<T> where T : Object, IAsset
{
	IEnumerable<T> Assets { get; }

	T GetById(string a_key);

	T GetByGuid(string a_key);

	T Get(string a_id, string a_guid);

	void Add(T a_asset);

	bool IsBookmarked(IAsset a_asset);
}
