-- The service log database: run as MariaDB's root, e.g. mariadb < src/schema.sql
CREATE DATABASE IF NOT EXISTS GetCoverCode;
CREATE USER IF NOT EXISTS 'getcovercode'@'localhost' IDENTIFIED BY 'getcovercode';
GRANT ALL ON GetCoverCode.* TO 'getcovercode'@'localhost';
USE GetCoverCode;

CREATE TABLE IF NOT EXISTS ServiceLog
(
    Id INT AUTO_INCREMENT PRIMARY KEY,
    RequestUri VARCHAR(2048),
    RequestMessage LONGTEXT,
    ResMessage LONGTEXT,
    LogTime TIMESTAMP DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //
CREATE OR REPLACE PROCEDURE sp_TPA_InsertServiceLog(RequestUri VARCHAR(2048), RequestMessage LONGTEXT)
BEGIN
    INSERT INTO ServiceLog (RequestUri, RequestMessage) VALUES (RequestUri, RequestMessage);
    SELECT LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE SP_UpdateLogs(Id INT, ResMessage LONGTEXT)
BEGIN
    UPDATE ServiceLog l SET l.ResMessage = ResMessage WHERE l.Id = Id;
END //
DELIMITER ;
