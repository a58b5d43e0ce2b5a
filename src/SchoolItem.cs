using UnityEngine;

// Token: 0x02000238 RID: 568
public class SchoolItem : MonoBehaviour
{
	// Token: 0x06001937 RID: 6455 RVA: 0x00019C4E File Offset: 0x00017E4E
	private void Start()
	{
	}

	// Token: 0x06001938 RID: 6456 RVA: 0x00019C4E File Offset: 0x00017E4E
	private void Update()
	{
	}
}
