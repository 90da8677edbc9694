using UnityEngine;

/// <summary>
/// Clase para combinar un Awake activo en editor pero destructivo en release, 
/// para los componentes encargados de simular algun tipo de contenido (mock) 
/// para pruebas en editor, pero que no deban probarse en el juego. (logros en local 
/// cuando estamos jugando en Steam, por ejemplo)
/// </summary>
public class KillOnAwakeInBuild : MonoBehaviour
{
    void Awake()
    {
        if (!Application.isEditor)
            Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
