using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PackBundle : MonoBehaviour
{

	/// <summary>
	/// todos os assets que este pack tem na sua area de download
	/// </summary>
	public List<AssetCategory> _assets;

	
}
