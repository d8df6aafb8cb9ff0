/*
 * Holds one file's path, size and creation-date value.
 */
using UnityEngine;

public class CVersionData {

	public string filePath = string.Empty;
	public long fileSize;
	public long fileCreateDate;
}
