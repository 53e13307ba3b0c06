/*
 * Plain data for daily tasks, imported with System.Collections for ArrayList. EverydayTaskValue
 * holds two ListCollection lists and a score, and List_StrongValue keeps its reward in an untyped
 * ArrayList.
 */
using System.Collections;
public class EverydayTaskValue
{
    public ListCollection list_task;

    public ListCollection list_score;

    public int score;
}
public class List_StrongValue
{
    public int id;

    public ArrayList reward;
}
public class List_scoreValue
{
    public int id;

    public int finish;
}
public class List_taskValue
{
    public int id;

    public int num;

    public int finish;

    public int showAni;

    public string task;
}
