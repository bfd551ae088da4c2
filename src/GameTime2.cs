using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System;

[Serializable]
public class GameTime2
{/// <summary>Минута в игровом таймере.</summary>
    [SerializeField]
    int _minute;

    /// <summary> Секунда в игровом таймере.</summary>
    [SerializeField]
    int _second;

    /// <summary>Миллисекунда в игровом таймере.</summary>
    [SerializeField]
    int _millisecond = 99;

    /// <summary>Время для расчета прибавлений.</summary>
    float _time;

    /// <summary>Значение для сравнения при получении лучшего времени.</summary>
    float _compareValue;

    /// <summary>Строитель отформатированных минут.</summary>
    StringBuilder _formattedMinute = new StringBuilder();

    /// <summary>Строитель отформатированных секунд.</summary>
    StringBuilder _formattedSecond = new StringBuilder();

    /// <summary>Строитель отформатированного формата миллисекунды.</summary>
    StringBuilder _formattedMillisecond = new StringBuilder();

    /// <summary>Защищает или возвращает минуты.</summary>
    public int Minute
    {
        get
        {
            return _minute;
        }
        set
        {
            _minute = value;
        }
    }

    /// <summary>Защищает или возвращает секунды.</summary>
    public int Second
    {
        get
        {
            return _second;
        }
        set
        {
            _second = value;
        }
    }

    /// <summary>Защищает или возвращает миллисекунды.</summary>
    public int Millisecond
    {
        get
        {
            return _millisecond;
        }
        set
        {
            _millisecond = value;
        }
    }

    /// <summary>Возвращает значение для сравнения при получении лучшего времени.</summary>
    public float CompareValue
    {
        get
        {
            return _compareValue;
        }
    }

    #region Методы scripts
    /// <summary>Сравнивает время прошедшая и лучшая.</summary>
    public static GameTime2 Compare(GameTime2 a, GameTime2 b)
    {
        // Возвращает по возможности превосходное истекшее время.
        return a.CompareValue < b.CompareValue ? a : b;
    }

    /// <summary>Добавляет игровое время для измерения истекшего времени игрока.</summary>
    public void AddTime(float deltaTime)
    {
        // Увеличьте время для следующего измерения.
        _compareValue += deltaTime;

        // Увеличьте текущее время.
        _time += deltaTime;

        // - 00,01 секунда.
        if (_time >= 0.01f)
        {
            // Пока время не станет короче 0.01.
            while (_time >= 0.01f)
            {
                // Сокращите время.
                _time -= 0.01f;

                // Укоротить оставшееся время на миллисекунды.
                _millisecond++;
            }
        }

        // 100 миллисекунд-1 секунда.
        if (_millisecond >= 100)
        {
            // Сброс количества миллисекунд, остаток переносится.
            _millisecond -= 100;

            // Шаг секунды.
            _second++;
        }

        // 60 секунд -> 1 минута.
        if (_second >= 60)
        {
            // Сброс секунд.
            _second = 0;

            // Шаг минуты.
            _minute++;
        }
    }

    /// <summary>Отнять время время, которое прошел игрок.</summary>
    public void DeleteTime(float deltaTime)
    {
        // Увеличьте время для следующего измерения.
        _compareValue += deltaTime;

        // Увеличьте текущее время.
        _time += deltaTime;

        // Если есть время для измерений.
        if (_minute >= 0)
        {   // - 00,01 секунда.
            if (_time >= 0.01f)
            {
                // Пока время не станет короче 0.01.
                while (_time >= 0.01f)
                {
                    // Сократите время.
                    _time -= 0.01f;

                    // Укоротить оставшееся время на миллисекунды.
                    _millisecond--;
                }
            }

            // 0 миллисекунд-Возврат.
            if (_millisecond <= 0)
            {
                // Сброс количества миллисекунд, недостача переносится.
                _millisecond += 100;

                // Шаг секунды.
                _second--;
            }

            // Секунда ниже 0-Возврат.
            if (_second < 0)
            {
                // Сброс секунд.
                _second = 59;

                // Шаг минуты.
                _minute--;
            }
        }
        if (_minute < 0)
        {
            // Время закончилось, сброс.
            _minute = _second = _millisecond = 0;
        }
    }

    /// <summary>Возвращает в формате МИН: СЕК.</summary>
    public string FormattedTime()
    {
        // Возвращает формат минуты-секунды.
        return string.Format("{0}:{1}", ZeroAdder(ref _formattedMinute, Minute), ZeroAdder(ref _formattedSecond, Second));
    }

    public void OnlySecondDeleteTime(float deltaTime)
    {
       

        // Увеличьте время для следующего измерения.
        _compareValue += deltaTime;

        // Увеличьте текущее время.
        _time += deltaTime;

            // - 00,01 секунда.
            if (_time >= 0.01f)
            {
                // Пока время не станет короче 0.01.
                while (_time >= 0.01f)
                {
                    // Сократите время.
                    _time -= 0.01f;

                    // Укоротить оставшееся время на миллисекунды.
                    _millisecond--;
                }
            }

            // 0 миллисекунд-Возврат.
            if (_millisecond <= 0)
            {
                // Сброс количества миллисекунд, недостача переносится.
                _millisecond += 100;

                // Шаг секунды.
                _second--;
            }

            // 0 секунд-Возврат.
            if (_second <= 0)
            {
                // Сброс секунд.
                _second = 0;
            }
      
       
    }

    /// <summary>Возвращает в формате КОЛИЧЕСТВО СЕКУНДЫ.</summary>
    public string FormattedSecond()
    {
        // Возвращает формат минуты-секунды.
        return string.Format("{0}", ZeroAdder(ref _formattedSecond, Second));
    }

    StringBuilder ZeroAdder(ref StringBuilder builder, int value)
    {
        // Убирает строитель.
        builder.Remove(0, builder.Length);

        // Возвращает результат.
        return value >= 10 ? builder.Append(value) : builder.Append("0" + value);
    }
    #endregion
}
