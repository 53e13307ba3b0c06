/*
 * Plain row; main_reward is an integer while minor_reward stays a string, and show_minor is an
 * integer.
 */
using UnityEngine;

public class XmlEveryday
{
	public int id;
	public string discriminate;
	public int level_limit;
	public string mission_info;
	public int mission_limit;
	public int main_reward;
	public int show_minor;
	public string minor_reward;
	public string logic_info;
	public string module_name;
	public int module_type;
}
