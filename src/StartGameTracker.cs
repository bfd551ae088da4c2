using UnityEngine;
using UnityEngine.EventSystems;

//Вешается на невидимый обьект, котроый готов закрыть собой панельку геймплейного экрана
//при нажатии обьект закрывается и у пользователя есть доступ к геймплейному UI чтобы играть
public  class StartGameTracker : MonoBehaviour, IPointerDownHandler {
    

    public void OnPointerDown(PointerEventData eventData)
    {
        EventSystem.TriggerEvent(EventKey.StartGame);
        Destroy(this);
    }
}
