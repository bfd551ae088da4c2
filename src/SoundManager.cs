using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    public int sorcesCount;

    public AudioSource effectSound;
    public AudioSource effectSound2;

    public AudioSource music;

    public List<AudioSource> workingSorces;
    AudioSource[] AllSorces;

    SoundHelper SoundHelper;

    [SerializeField] Transform player;

    public int Corutine = 0;

    int musicIndex = 0;

    float lowPitchRange = 1f; //высчитывает случайное значение при изменении частоты
    float highPitchRange = 1.1f; //высчитывает случайное значение при изменении частоты

    public static float mainVolume //контроллер для голсности
    {
        get
        {
            return SaveController.LoadVolume();
        }
        set
        {
            SaveController.SaveVolume(value);
        }
    }

    void Awake()
    {
        //звук эффектов

        workingSorces = new List<AudioSource>(sorcesCount);

        for (int i = 0; i < sorcesCount; i++)
        {
            AudioSource a = gameObject.AddComponent<AudioSource>();
            workingSorces.Add(a);
            workingSorces[i].playOnAwake = false;
        }

        AllSorces = GetComponents<AudioSource>();

        //проверка на наличие копии источника звука на сцене
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        SoundHelper = GetComponent<SoundHelper>();


        //VolumeController
        VolumeController(mainVolume);
    }

    void PlayClipInWorkingSorces(AudioClip clip) //метод воспроизведения звуков с эффектом
    {
        for (int i = 0; i < workingSorces.Count; i++)
        {
            if (workingSorces[i].isPlaying != true)
            {
                StartCoroutine(PlayAndClear(workingSorces[i], clip));
                break;
            }
            else
            {
                if (workingSorces[workingSorces.Count - 1].clip != null) break;
            }
        }
    }

    IEnumerator PlayAndClear(AudioSource sorce, AudioClip clip) //Корутины
    {
        Corutine++;
        sorce.clip = clip;
        sorce.Play();
        yield return new WaitForSeconds(clip.length);                   
        sorce.clip = null;
        Corutine--;
    }

    public void VolumeController(float value) //контроллер громкости
    {
        mainVolume = value;

        for (int i = 0; i < AllSorces.Length; i++)
        {
            AllSorces[i].volume = mainVolume;  // меням громкость для всех единиц AudioSource
        }

    }

    public void PlaySingleInEffectSound(AudioClip clip, float pitch) //метод воспроизведения звука с изменением частоты
    {
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);
        effectSound.pitch = Random.Range(randomPitch, pitch);
        effectSound.clip = clip;
        effectSound.Play();
    }

    public void PlaySingleInEffectSound2(AudioClip clip) //метод воспроизведения звука без взаимодействия с FX
    {
        effectSound2.clip = clip;
        effectSound2.Play();
    }

    public void PlaySingle(AudioClip clip) //играет на выбранном звуке без эффекта FX
    {

        PlayClipInWorkingSorces(clip);
    }

    public void RandomEffect(params AudioClip[] clips) //метод воспроизведения случайного звука из предложеных в классе SoundHelper
    {

        int randomIndex = Random.Range(0, clips.Length);

        PlayClipInWorkingSorces(clips[randomIndex]);
    }

    void AudioSorceVolume() //тут были планы на то чтобы у музыки и эффектов было независимое управление
    {

    }

    public void SwitchMusick(AudioClip clip) //переключение музыки
    {
        music.clip = clip;
    }

    public void SwitchMusick()
    {
        musicIndex++;

        if (SoundHelper)
            music.clip = SoundHelper.Musics[musicIndex % SoundHelper.Musics.Length];
    }

    public void SoundSlowmo(float p) //меняет pitch всех звуков
    {
        for (int i = 0; i < AllSorces.Length; i++)
        {
            AllSorces[i].pitch = p;
        }
    }

    public void StopSoundEffect() //выключает звук 
    {
        for (int i = 0; i < AllSorces.Length; i++)
        {
            AllSorces[i].pitch = 0f;
            music.pitch = 1f;
        }
    }

}
