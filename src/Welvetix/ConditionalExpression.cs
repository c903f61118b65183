// The maker's framework namespace imported by Npc.cs and Soldier.cs; they use nothing from it.
namespace Welvetix.Scripts.Runtime.Frameworks.ConditionalExpression
{
}
