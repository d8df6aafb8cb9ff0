/*
 * Declares a delegate that takes one URL string and returns nothing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public delegate void WebviewOpenHandler(string _url);
