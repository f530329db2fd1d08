using UnityEngine;
 
namespace ZalveTec.Actions
{
   
}
