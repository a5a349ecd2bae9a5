/*
 * Table.CreateTable returns this type for TableType.Mission; it adds no members to Table.
 */
using UnityEngine;

public class MissionTable : Table
{
}
