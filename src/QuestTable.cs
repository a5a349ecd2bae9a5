/*
 * Table.CreateTable returns this type for TableType.Quest; it adds no members to Table.
 */
using UnityEngine;

public class QuestTable : Table
{
}
