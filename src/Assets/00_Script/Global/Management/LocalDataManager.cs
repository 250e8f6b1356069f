/*
 * Defines LocalDataManager, an empty class derived from Single<LocalDataManager>.
 */
using UnityEngine;
using System;

public class LocalDataManager : Single<LocalDataManager>
{

}
